/*
 * Survives scene loads and reports app pause, resume and quit to Umeng Analytics.
 */
using Umeng;
using UnityEngine;
public class UmengManager : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
    }
    void OnApplicationPause(bool isPause)
    {
        if (isPause)
            Analytics.onPause();
        else
            Analytics.onResume();
    }
    void OnApplicationQuit()
    {
        Analytics.onKillProcess();
    }
}
