/*
 * On touching a trail collider, routes the hit to the trail owner's Players, or to this player for
 * its own trail.
 */
using UnityEngine;

public class PlayerCollider : MonoBehaviour {
	/// <summary>
	/// Refreshed from the parent chain on every trigger entry.
	/// </summary>
	private Players players;

    void Start ()
    {
        // This needs Players on the direct parent, since Zone's color tints the mesh.
        GetComponent<MeshRenderer>().material.color = transform.parent.GetComponent<Players>().Zone.Color;
    }

    private void OnTriggerEnter (Collider other)
	{
		players = GetComponentInParent<Players> ();
		// Only trail colliders count, and a dead player ignores contacts.
		if (other.tag == "trailCollider" && !players._isDead) {
			TrailCollider OtherTrailCollider = other.GetComponent<TrailCollider> ();
			// Own trail: this player is passed as both the hit player and the second argument.
			if (OtherTrailCollider.OwnerID == players.player_Id) {
				players.Hit (OtherTrailCollider, players);
			} else {
				// Another trail: the owner is found by ID and receives this player as the second
				// argument; no match is ignored.
				Players hitPlayer = ZoneManager.Instance.GetPlayerByID (OtherTrailCollider.OwnerID);
				if (hitPlayer != null) {
					hitPlayer.Hit (OtherTrailCollider, players);
				}
			}
		}
	}

	void OnTriggerExit (Collider other)
	{
	}


}
