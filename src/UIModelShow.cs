/*
 * Shows the player's colour on a spinning preview cube. The stored colour index is applied at
 * start, and each UIModelColor event picks a new index and recolours the cube.
 */
using UnityEngine;

public class UIModelShow : MonoBehaviour
{
    public Camera cam;
    public GameObject cube;
    // Start is called before the first frame update
    void Start()
    {
        EventCenter.AddListener(MyEventType.UIModelColor, RandomeColor);
        SetModelColor();
    }
    void SetModelColor()
    {
        int key = ColorManager.Instance.PlayerColorIndex;
        Color color =ColorManager.Instance. GetColorForIndex(key);
        MeshRenderer cubeMs = cube.transform.GetComponent<MeshRenderer>();
        cubeMs.material.color = color;

    }
    void RandomeColor()
    {
        // SetPlayerColor returns the index it chose, which is then turned into a colour.
        int key = ColorManager.Instance. SetPlayerColor();
        Color color = ColorManager.Instance.GetColorForIndex(key);
        MeshRenderer cubeMs = cube.transform.GetComponent<MeshRenderer>();
        cubeMs.material.color = color;

    }
    private void FixedUpdate()
    {
        // Inside FixedUpdate, deltaTime is the fixed step, so the cube turns 30 degrees per second
        // about its own up axis.
        cube.transform.Rotate(Vector3.up, 30 * Time.deltaTime);
    }
}
