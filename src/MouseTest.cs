/*
 * While the left mouse button is held, turns this object about Z toward the cursor, easing in each
 * frame.
 */
using UnityEngine;

public class MouseTest : MonoBehaviour {

	public float turnSpeed = 30.0f;

	// Update is called once per frame
	void Update () {
		// Rotate
		if (Input.GetMouseButton (0)) {
			// Using the camera's negated Z as depth projects the cursor onto the z = 0 plane.
			Vector3 mousePos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -Camera.main.transform.position.z));
			Vector3 dir = mousePos - transform.position;
			dir.z = 0;
			dir.Normalize();

			float angleZ = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;

			// The Slerp fraction is turnSpeed times deltaTime: at 30 and 60 fps it is 0.5,
			// covering half the remaining turn per frame.
			transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.Euler (0, 0, angleZ), turnSpeed * Time.deltaTime);
		}
	}
}
