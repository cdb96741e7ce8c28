using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Game-over panel: the kills and score of the life that ended, and the way back to the main menu.
/// </summary>
public class UIEnd : UIBase
{
    Text _kill_Num;
    Text _score;

    private void Awake()
    {
        // Added in Awake: UIGame shows this panel and broadcasts at once, before Start could run.
        EventCenter.AddListener<int, float, Color>(MyEventType.UIEndShow, ShowEnd);
        _kill_Num = transform.Find("KillNum").GetComponent<Text>();
        _score = transform.Find("Score").GetComponent<Text>();
        transform.Find("HomeBtn").GetComponent<Button>().onClick.AddListener(OnHomeBtn);
    }

    void ShowEnd(int kill, float score, Color color)
    {
        _kill_Num.text = kill.ToString();
        _score.text = score.ToString("F2") + "%";
        _score.color = color;
    }

    void OnHomeBtn()
    {
        EventCenter.Broadcast(MyEventType.UIMainScore);
        EventCenter.Broadcast(MyEventType.UIModelColor);
        EventCenter.Broadcast(MyEventType.UIGameUIFrist);
        Show(UIManger.instance.dicUI["UImain"].GetComponent<UIBase>());
        Hide(this);
    }
}
