/*
 * Keeps a UI label over this object by projecting its world position to screen space every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class FollowTarget : MonoBehaviour
{
	public Text nameLabel;

	void Update ()
	{
		Vector3 posLabel = Camera.main.WorldToScreenPoint (transform.position);
        nameLabel.transform.position = posLabel;
	}

}
