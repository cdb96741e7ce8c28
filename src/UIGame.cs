/*
 * Drives the in-game HUD from EventCenter events: the player's score bar, kill count, best score,
 * a ranking list and two floating messages. Listeners are registered in Awake, while most widget
 * references are looked up in Start, which also collects one Scrollbar and Text pair per ranking
 * row under "GameObject". SetFristScore fills everything with starting placeholders, and
 * UpdateAllScore later overwrites rows from ZoneManager's sorted players. KillMySelf hands the
 * final score to the end screen and hides this panel.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;
using DG.Tweening;
using System.Linq;

public class UIGame : UIBase
{
	Scrollbar _get_now_Score;
	Text _show_Score;
	Text _show_Best;
	Text _show_kill_Num;


	GameObject _obj;
	/// <summary>
	/// Parallel lists: row i's bar and its label share an index.
	/// </summary>
	List<Scrollbar> sortSlider = new List<Scrollbar>();
	List<Text> sortText = new List<Text>();

	float Best;
	Text text;//飘动字体 
	Text textKill;
	Vector3 texPos;





	private void Awake()
	{

		EventCenter.AddListener<float, int>(MyEventType.UIGameUpdateScore, UpdateScore);
		EventCenter.AddListener(MyEventType.UIGameUpdateListScore, UpdateAllScore);
		EventCenter.AddListener<float, int, string, Color>(MyEventType.UIGameOver, KillMySelf);
		EventCenter.AddListener<float>(MyEventType.UIGameBestScore, ShowBestScore);
		EventCenter.AddListener<string, Color>(MyEventType.UIGameShowText, UpdateText);
		EventCenter.AddListener<string, Color>(MyEventType.UIGameShowKill, UpdateKill);
		EventCenter.AddListener(MyEventType.UIGameUIFrist, SetFristScore);


		_show_Best = transform.Find("UpdateScore").GetComponent<Text>();
	}

	private void Start()
	{

		_get_now_Score = transform.Find("UpdateProgress").GetComponent<Scrollbar>();
		_show_Score = transform.Find("UpdateProgress/Text").GetComponent<Text>();
		_show_kill_Num = transform.Find("UpdateKillNum").GetComponent<Text>();
		_obj = transform.Find("GameObject").gameObject;



		text = transform.Find("Text").GetComponent<Text>();
		textKill = transform.Find("textKill").GetComponent<Text>();
		texPos = text.transform.localPosition;

		var _scrollbars = _obj.GetComponentsInChildren<Scrollbar>();
		for (int i = 0; i < _scrollbars.Length; i++)
		{
			sortSlider.Add(_scrollbars[i]);
			sortText.Add(_scrollbars[i].transform.Find("Text").GetComponent<Text>());
		}

		SetFristScore();
		UpdateAllScore();




	}

	/// <summary>
	/// 渲染
	/// </summary>
	public void SetFristScore()
	{


		// Tints the bar with the local player's colour from ColorManager.
		var colors = _get_now_Score.colors;
		var _getIndex = ColorManager.Instance.PlayerColorIndex;
		var _col = ColorManager.Instance.GetColorForIndex(_getIndex);
		colors.normalColor = _col;
		_get_now_Score.colors = colors;


		_show_Score.text = "0.66%";
		List<string> names = new List<string>()
		{
		"Marine",
		"Venita",
		"Kristal",
		"Vera",
		"Cecil",
		"Malik",
		"Elane",
		 };

		for (int i = 0; i < sortSlider.Count; i++)
		{
			// names must hold at least one entry per ranking row.
			sortText[i].text = (i + 1) + "_0.66%" + names[i] + "  ";
			sortText[i].color = Color.black;
			// The fourth row starts hidden; UpdateAllScore decides its visibility later.
			if (i == 3) sortSlider[3].gameObject.SetActive(false);
		}

	}



	void ShowBestScore(float score)
	{
		string _score = score.ToString("F2") + "%";
		_show_Best.text = _score;
		Best = score;
		// Zero would make UpdateScore divide by zero, so it is replaced by 1.
		if (Best == 0) Best = 1;

	}

	/// <summary>
	/// showscore
	/// </summary>
	void UpdateScore(float score, int kill)
	{
		string _score = score.ToString("F2") + "%";
		_show_Score.text = _score;

		string _updated_score = score.ToString("F2");
		// The string round-trip rounds to two decimals; e.g. 12.345 becomes 12.35, and with Best
		// 24.7 the bar size is 0.5.
		_get_now_Score.size = float.Parse(_updated_score) / Best;
		_show_kill_Num.text = kill.ToString();
	}



	void KillMySelf(float score, int kill, string c, Color color)
	{

		UIBase _uiEnd = UIManger.instance.dicUI["UIEnd"].GetComponent<UIBase>();
		Show(_uiEnd);
		string _score = score.ToString("F2");


		// Rounded to two decimals before being stored as best score and sent to the end screen.
		float _fNum = float.Parse(_score);

		PlayData.TransBestScore(_fNum);
		EventCenter.Broadcast<int, float, Color>(MyEventType.UIEndShow, kill, _fNum,color);
		Hide(this);
	}



	void UpdateAllScore()
	{

		List<Players> _players = ZoneManager.Instance.GetSortedPlayerList();
		if (_players.Count == 0) return;
		if (sortText.Count <= 0) return;
		if (sortSlider.Count <= 0) return;
		// Skips the update when there are fewer players than rows, e.g. 3 players and 4 rows.
		if (sortSlider.Count > _players.Count) return;

		for (int i = 0; i < sortSlider.Count; i++)
		{
			string s = _players[i]._zonePercent.ToString("F2");
			var _t = sortText[i];


			_t.text = i + 1 + "_" + s + "%" + _players[i].name + "  ";
			_t.color = _players[i].Zone.ShadowColor;

			var colors = sortSlider[i].colors;

			colors.normalColor = _players[i].Zone.Color;

			sortSlider[i].colors = colors;

			if (i == 3)
			{
				// The fourth-ranked row is shown only when that entry has player_Id 1.
				if (_players[i].player_Id != 1)
				{
					sortSlider[3].gameObject.SetActive(false);

				}
				else
				{
					sortSlider[3].gameObject.SetActive(true);
				}
			}
		}
	}




	void UpdateText(string o, Color c)
	{
		text.text = o;
		text.color = c;
		var end = new Vector3(texPos.x, texPos.y + 100, texPos.z);
		// Floats the message 100 units up over 0.8 s, snapping to whole units, then CallTween
		// resets it.
		text.transform.DOLocalMove(end, 0.8f, true).SetEase(Ease.InOutBack).OnComplete(CallTween);
	}

	void CallTween()
	{
		text.transform.localPosition = texPos;
		text.text = string.Empty;
	}


	void UpdateKill(string o, Color c)
	{
		textKill.text = o;
		textKill.color = c;
		var end = new Vector3(texPos.x, texPos.y + 100, texPos.z);
		// Uses the position of text, not textKill, for the target and in CallTweenKill's reset.
		textKill.transform.DOLocalMove(end, 0.8f, true).SetEase(Ease.InOutBack).OnComplete(CallTweenKill);
	}

	void CallTweenKill()
	{
		textKill.transform.localPosition = texPos;
		textKill.text = string.Empty;
	}




}
