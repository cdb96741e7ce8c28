/*
 * Runs the main menu: shows the saved best score and name and starts or resumes a round from the
 * start button. OnStartBtn saves a typed name, shows UIGame, then either starts the game or
 * respawns the player into the active map, and sends the best score so UIGame can scale its bar.
 * The UIMainScore event refreshes the best-score display.
 */
using UnityEngine;

using UnityEngine.UI;


public class UImain : UIBase
{

	InputField _get_Name;
	Button _start_Button;
	Button _set_Button;

	Slider _get_best_Score;
	Text _show_Score;

	void Start()
	{
		EventCenter.AddListener(MyEventType.UIMainScore, Show);
		_get_Name = transform.Find("InputName").GetComponent<InputField>();
		_get_best_Score = transform.Find("PlayerScore").GetComponent<Slider>();
		_show_Score = transform.Find("ShowScore").GetComponent<Text>();
		_start_Button = transform.Find("StartBtn").GetComponent<Button>();
		_set_Button = transform.Find("StartBtn").GetComponent<Button>();
		_start_Button.onClick.AddListener(OnStartBtn);


		ShowName();
		Show();



	}
	private void OnStartBtn()
	{

		TransMyName();

		UIBase _uiGame = UIManger.instance.dicUI["UIGame"].GetComponent<UIBase>();
		Show(_uiGame);
		if (!Main.ins.m_Map.gameObject.activeSelf)
		{
			Main.ins.StartGame();
		}
		else
		{
			// Map already active: respawns the player and resets the HUD to the starting 0.66%
			// with zero kills.
			Main.ins.m_Map.SpawnPlayer(false);
			EventCenter.Broadcast<float, int>(MyEventType.UIGameUpdateScore, 0.66f, 0);
		}
		GameAD.CreateBanner();
		GameAD.LoadInterInterstitial();
		GameAD.LoadRewardedVideo();
		EventCenter.Broadcast<float>(MyEventType.UIGameBestScore, PlayData.GetBestScore());
		Hide(this);
	}


	void Show()
	{
		float _score = PlayData.GetBestScore();
		_show_Score.text = _score.ToString() + "%";
		// Maps the percentage to the slider's 0–1 range, e.g. 45 becomes 0.45.
		_get_best_Score.value = _score / 100;
	}

	void ShowName()
	{
		string _name = PlayData.GetPlayerName();
		if (_name == null || _name == string.Empty) _get_Name.placeholder.GetComponent<Text>().text = "Guest_5656";
		else _get_Name.placeholder.GetComponent<Text>().text = _name;

	}
	void TransMyName()
	{
		string _name = _get_Name.text;
		// Only non-empty input is saved, so leaving the field blank keeps the stored name.
		if (_name != null && _name != string.Empty)
		{
			PlayData.TransPlayerName(_name);
		}
	}


}
