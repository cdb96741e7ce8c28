/*
 * Toggles other UI objects on and off: Hide and Stop deactivate the GameObject passed in, while
 * Show and Continue activate it.
 */
using UnityEngine;

public class UIBase : MonoBehaviour
{

    public UnityEngine.UI.GraphicRaycaster Graphics;

    public void Hide(UIBase uIBase)
    {
        uIBase.gameObject.SetActive(false);
    }

    public void Show(UIBase uIBase)
    {
        uIBase.gameObject.SetActive(true);
    }

    public void Stop(UIBase uIBase)
    {
        uIBase.gameObject.SetActive(false);
    }

    public void Continue(UIBase uIBase)
    {
        uIBase.gameObject.SetActive(true);
    }
}
