/*
 * Paints the zone and its shadow mesh with the assigned colors at start, then lowers the shadow
 * slightly.
 */
using UnityEngine;

public class EndGameZone : MonoBehaviour
{

    public Color Color;
    public Color ShadowColor;

    MaterialPropertyBlock propBlock;

    public MeshFilter ShadowMesh;

    // Use this for initialization
    void Start()
    {
        // A property block overrides _Color on this renderer only, leaving the shared material
        // unchanged.
        propBlock = new MaterialPropertyBlock();
        GetComponent<Renderer>().GetPropertyBlock(propBlock);
        propBlock.SetColor("_Color", Color);
        GetComponent<Renderer>().SetPropertyBlock(propBlock);

        MaterialPropertyBlock propBlock2 = new MaterialPropertyBlock();
        ShadowMesh.GetComponent<Renderer>().GetPropertyBlock(propBlock2);
        propBlock2.SetColor("_Color", ShadowColor);
        ShadowMesh.GetComponent<Renderer>().SetPropertyBlock(propBlock2);

        Transform t = ShadowMesh.transform;
        // Drops the shadow by a thirtieth of the collider's height, so a height of 3 moves it down
        // 0.1.
        t.localPosition -= Vector3.up * GetComponent<BoxCollider>().size.y/3f * 0.1f;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
