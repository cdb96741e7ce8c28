/*
 * Plain data holder with public fields and no behavior of its own.
 */
using UnityEngine;

public class JoystickData {
	public float radians;
	public float angle;
	public float angle360;
	public float power;
	public float lastAngle;
}
