/*
 * Each frame eases this object's rotation toward an angle about -z taken from the camera-to-object
 * direction; Start caches the parent's Players component.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour
{
    public Players player;
    private GameObject m_Name;

    private void Start()
    {
        m_Name = transform.gameObject;
        player = transform.parent.GetComponent<Players>();
    }

    private void Update()
    {
        Vector3 fromCamera = m_Name.transform.position - Camera.main.transform.position;
        // The angle is used about -z, unlike the player's turn.
        float angle = Mathf.Atan2(fromCamera.y, fromCamera.x) * Mathf.Rad2Deg;
        angle -= 90;
        Quaternion to = Quaternion.AngleAxis(angle, -Vector3.forward);
        // The factor 20 × Δt is about 0.33 at 60 fps, and Quaternion.Lerp clamps it to 1 on slow
        // frames.
        m_Name.transform.rotation = Quaternion.Lerp(m_Name.transform.rotation, to, 20f * Time.deltaTime);
    }
}
