using UnityEngine;

/// <summary>
/// The game's start: holds the map and the player camera, starts a game, and once it has started
/// keeps the arena filled with bots.
/// </summary>
public class Main : MonoBehaviour
{
    public static Main ins;

    public Map m_Map;
    public CameraFollow m_Player_Cam;

    private void Awake()
    {
        ins = this;
    }

    public void StartGame()
    {
        m_Map.gameObject.SetActive(true);
        m_Map.StartCutNew = true;
        m_Map.Enter();
    }

    private void Update()
    {
        if (m_Map.GameStarted)
        {
            m_Map.SpawnBotIfNecessary();
        }
    }
}
