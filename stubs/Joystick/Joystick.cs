// Plain stand-in for the joystick asset's component (not the real asset): MeshZone holds a field
// of it and calls none of its members.
using UnityEngine;

public class Joystick : MonoBehaviour
{
}
