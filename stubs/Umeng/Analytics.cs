// Plain stand-in for the Umeng analytics service (not the real SDK): it logs each event.
using UnityEngine;

namespace Umeng
{
    public static class Analytics
    {
        public static void onPause()
        {
            Debug.Log("Umeng: onPause");
        }

        public static void onResume()
        {
            Debug.Log("Umeng: onResume");
        }

        public static void onKillProcess()
        {
            Debug.Log("Umeng: onKillProcess");
        }
    }
}
