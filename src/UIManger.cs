/*
 * Holds the scene's UI panels and global UI actions. Awake stores the singleton and runs
 * AddUIPanel, which registers every uiBase entry in dicUI by GameObject name, stretches panels for
 * tall screens and leaves only the first panel active. Other scripts look panels up through dicUI
 * by name. IsVideoLoad routes a dead player either to the rewarded-ad panel or straight to game
 * over, and SetEndZone frames the end-of-game camera on EndZone.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


public class UIManger : MonoBehaviour
{
    public static UIManger instance;

    public GameObject EndZone;
    public GameObject GameOverCamera;

    public GameObject UIAD;


    public float offsetMove;
    public float offsetY;

    /// <summary>
    /// Index 0 is the panel left visible at startup; the rest start inactive.
    /// </summary>
    public UIBase[] uiBase = new UIBase[4];
    public Dictionary<string, GameObject> dicUI = new Dictionary<string, GameObject>();



    public void IsVideoLoad(Players player)
    {

        #region ad

        //隐藏UIGame
        var obj = UIManger.instance.dicUI["UIGame"].GetComponent<UIBase>();
        // Hidden in both branches before the ad check.
        obj.Hide(obj);


        //判断玩家死亡调用这个函数      
        //调用AD          
        if (GameAD.IsLoadRewardedVideo())
        {

            UIAD.gameObject.SetActive(true);
            UIAD.GetComponent<UIAD>().Player = player;
            UIAD.GetComponent<UIAD>().isReady = true;
        }
        else
        {


            // No ad ready: sends the score, kills and colour to UIGame's game-over handler, then
            // removes the zone and the player's parent object.
            EventCenter.Broadcast<float, int, string, Color>
                (
                MyEventType.UIGameOver,
                 player._zonePercent,
                player._killNum, "s",player.Zone.ScoreColor
                );

            player.Zone.Die();
            GameObject.Destroy(player.transform.parent.gameObject);
        }

        #endregion
    }




    private void Awake()
    {
        instance = this;


        AddUIPanel();



    }


    // Use this for initialization
    void Start()
    {
     
    }
    /// <summary>
    /// 加载和修改UI界面
    /// </summary>
    void AddUIPanel()
    {




        float x = Screen.width;
        float y = Screen.height;

        Vector2 getXY = uiBase[0].GetComponent<RectTransform>().sizeDelta;


        // Scales the reference height by screen height over 1920; e.g. panel height 1920 on a
        // 2340-pixel screen gives offsetY 2340 and offsetMove 210.
        offsetY = getXY.y / 1920f * y;
        offsetMove = (offsetY - getXY.y) / 2;
        var sizeXY = new Vector2(getXY.x, offsetY);

        for (int i = 0; i < uiBase.Length; i++)
        {
            // Dictionary.Add throws if two panels share a GameObject name.
            dicUI.Add(uiBase[i].name, uiBase[i].gameObject);
            // Only taller-than-reference screens give a positive offsetMove; e.g. the 2340 case
            // moves panels to y = -260.
            if (offsetY > 0 && offsetMove > 0)
            {
                uiBase[i].GetComponent<RectTransform>().sizeDelta = sizeXY;
                uiBase[i].GetComponent<RectTransform>().anchoredPosition3D
                    = new Vector3(0, -50 - offsetMove, 0);
            }


            if (i != 0)
            {

                uiBase[i].gameObject.SetActive(false);
            }
        }
    }



    public void SetEndZone()
    {
        if (EndZone != null)
        {
            EndZone.gameObject.layer = 12;
            EndZone.GetComponent<EndGameZone>().ShadowMesh.gameObject.layer = 12;
            // The camera's orthographic size is 0.8 of the box's larger side.
            float s = Mathf.Max(EndZone.GetComponent<BoxCollider>().size.x, EndZone.GetComponent<BoxCollider>().size.y);


            var v = EndZone.GetComponent<BoxCollider>().center;

            GameOverCamera.transform.position = new Vector3(v.x, v.y, GameOverCamera.transform.position.z);
            GameOverCamera.GetComponent<Camera>().orthographicSize = s * 0.8f;

            // Taller boxes are raised by height / 1.3, others by the full height.
            if (EndZone.GetComponent<BoxCollider>().size.y > EndZone.GetComponent<BoxCollider>().size.x)
            {
                EndZone.transform.localPosition += Vector3.up * EndZone.GetComponent<BoxCollider>().size.y / 1.3f;
            }
            else
            {
                EndZone.transform.localPosition += Vector3.up * EndZone.GetComponent<BoxCollider>().size.y;
            }

            // Unparented so the zone keeps its world position independent of its former parent.
            EndZone.transform.SetParent(null);
            GameOverCamera.transform.position = new Vector3(EndZone.transform.position.x, EndZone.transform.position.y, GameOverCamera.transform.position.z);


        }
    }


    // Update is called once per frame
    void Update()
    {

    }
}
