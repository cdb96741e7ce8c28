/*
 * Holds a trail segment's owner id. Init resets IsActive and tints it at half alpha through a
 * property block, and IsActive becomes true when a collider tagged head exits.
 */
using UnityEngine;

public class TrailCollider : MonoBehaviour
{
    public bool IsActive = false;

    public int OwnerID;

    public Renderer Renderer;

    public void Init(Color color)
    {
        IsActive = false;
        MaterialPropertyBlock materialPropertyBlock = new MaterialPropertyBlock();
        Renderer.GetPropertyBlock(materialPropertyBlock);
        materialPropertyBlock.SetColor("_Color", new Color(color.r, color.g, color.b, 0.5f));

        Renderer.SetPropertyBlock(materialPropertyBlock);
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "head")
        {
            IsActive = true;
        }
    }
}
