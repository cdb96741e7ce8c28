/*
 * Runs the revive panel shown after the player dies. While isReady is true, a draining bar and a
 * countdown from 5 to 1 give the player time to tap Relive or Continue. Relive plays a rewarded
 * video: its closed event respawns the same player, and its failed event destroys that player and
 * spawns a new one. Both video outcomes return to the game UI. Continue, or the bar running out,
 * broadcasts UIGameOver, kills the player and opens the end screen. Every exit resets the
 * countdown state and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIAD : UIBase
{
    private Button Btn;
    private Image hp;
    /// <summary>
    /// Digit shown in text. It is reset to 5 on every exit so the next showing starts fresh.
    /// </summary>
    private int a = 5;
    private Text text;
    private Players _player;
    /// <summary>
    /// Number of fill thresholds already passed, from 0 to 4, so each digit step fires only once
    /// per showing.
    /// </summary>
    private float num;
    public Button Continue;
    public bool isReady;

    public Players Player
    {
        get
        {
            return _player;
        }

        set
        {
            _player = value;
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        Btn = transform.Find("Relive").GetComponent<Button>();
        text = transform.Find("Text").GetComponent<Text>();
        hp = transform.Find("Hp").GetComponent<Image>();

        Continue= transform.Find("Continue").GetComponent<Button>();

        Btn.onClick.AddListener(ShowADVideo);
        Continue.onClick.AddListener(ContinueGame);

        // These ad events are static, so the handlers are removed again in OnDestroy; otherwise a
        // destroyed panel would still receive them.
        MoPubManager.OnRewardedVideoClosedEvent += CloseVideoEvent;

        MoPubManager.OnRewardedVideoFailedEvent += FalsedTheVideo;
    }
    void OnDestroy()
    {
        MoPubManager.OnRewardedVideoClosedEvent -= CloseVideoEvent;
        MoPubManager.OnRewardedVideoFailedEvent -= FalsedTheVideo;
    }
    void ShowADVideo()
    {
        isReady = false;
        // The video's closed or failed event revives or replaces the player.
        GameAD.ShowRewardedVideo(null);
    }
    void ContinueGame( )
    {
        // Reads the player's percent, kills and colour before its zone dies and its parent object
        // is destroyed.
        EventCenter.Broadcast(MyEventType.UIGameOver, _player._zonePercent, _player._killNum, "s", _player.Zone.ScoreColor);
        _player.Zone.Die();
        Destroy(_player.transform.parent.gameObject);
        UIBase uiEnd = UIManger.instance.dicUI["UIEnd"].GetComponent<UIBase>();
        Show(uiEnd);
        isReady = false;

        // Puts the countdown back to 5 with a full bar for the next time the panel is shown.
        a = 5;
        hp.fillAmount = 1;
        num = 0;
        text.text = a.ToString();
        Hide(this);
    }
    // Update is called once per frame
    void Update()
    {
        if (isReady)
        {
            if (hp.fillAmount > 0)
            {
                // The bar drains 0.3 per second, so from full it empties in about 3.3 seconds and
                // crosses 0.8 after about 0.67 seconds.
                hp.fillAmount -= Time.deltaTime * 0.3f;
                // Each threshold also checks num, so the digit drops only once per threshold: 5
                // becomes 4 below 0.8, then 3, 2 and 1 below 0.6, 0.4 and 0.2.
                if (hp.fillAmount < 0.8 && num == 0)
                {
                    text.text = (--a).ToString();
                    num++;
                }
                else if (hp.fillAmount < 0.6 && num == 1)
                {
                    text.text = (--a).ToString();
                    num++;
                }
                else if (hp.fillAmount < 0.4 && num == 2)
                {
                    text.text = (--a).ToString();
                    num++;
                }
                else if (hp.fillAmount < 0.2 && num == 3)
                {
                    text.text = (--a).ToString();
                    num++;
                }
                else if (hp.fillAmount < 0 && num == 4)
                {
                    text.text = (--a).ToString();
                    num = 0;
                }
            }
            else
            {
                // The bar has run out, so this takes the same game-over path as Continue.
                EventCenter.Broadcast(MyEventType.UIGameOver, _player._zonePercent, _player._killNum, "s", _player.Zone.ScoreColor);
                _player.Zone.Die();
                Destroy(_player.transform.parent.gameObject);
                UIBase uiEnd = UIManger.instance.dicUI["UIEnd"].GetComponent<UIBase>();
                Show(uiEnd);
                isReady = false;
                
                a = 5;
                hp.fillAmount = 1;
                num = 0;
                text.text = a.ToString();
                Hide(this);
            }
        }
    }
    void CloseVideoEvent(string o)
    {
        // The video finished, so the existing player is revived in place rather than replaced.
        Player.Respawn();
        a = 5;
        isReady = false;
        hp.fillAmount = 1;
        num = 0;
        text.text = a.ToString();
        UIBase uiGame = UIManger.instance.dicUI["UIGame"].GetComponent<UIBase>();
        Show(uiGame);
        Hide(this);
    }
   void FalsedTheVideo(string o,string  z)
    {

        _player.Zone.Die();
        Destroy(_player.transform.parent.gameObject);
        a = 5;
        // The video failed, so instead of a revive the dead player is removed and a fresh one is
        // spawned through the map.
        Main.ins.m_Map.SpawnPlayer(false);
        UIBase uiGame = UIManger.instance.dicUI["UIGame"].GetComponent<UIBase>();
        Show(uiGame);

        a = 5;
        hp.fillAmount = 1;
        num = 0;
        text.text = a.ToString();
        Hide(this);
    }
    void FalsedVideoEvent()
    {
        Player.Respawn();
        a = 5;
        isReady = false;
        hp.fillAmount = 1;
        num = 0;
        text.text = a.ToString();
        UIBase uiGame = UIManger.instance.dicUI["UIGame"].GetComponent<UIBase>();
        Show(uiGame);
        Hide(this);
    }
}
