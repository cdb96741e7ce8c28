/*
 * Keeps best score, player name and skin in PlayerPrefs under fixed keys, with getters and guarded
 * setters.
 */
using UnityEngine;

public static class PlayData {
    public static float GetBestScore() {
        // PlayerPrefs returns 0 when the key was never set.
        return PlayerPrefs.GetFloat("_BEST_SCORE");
    }
    public static void TransBestScore(float score) {
        float oldscore = GetBestScore();
        // Only a strictly higher score replaces it: stored 12, new 12 leaves it unchanged.
        if (score > oldscore) {
            PlayerPrefs.SetFloat("_BEST_SCORE", score);
        }
    }

    public static string GetPlayerName() {
        return PlayerPrefs.GetString("_PLAYER_NAME");
    }

    public static void TransPlayerName(string name) {
        // Null or empty names are ignored, so the previous name stays.
        if (name != null && name != string.Empty) {
            PlayerPrefs.SetString("_PLAYER_NAME", name);
        }
    }

    public static int GetPlayerSkin() {
        return PlayerPrefs.GetInt("_PLAYER_SKIN");
    }

    public static void TransPlayerSkin(int skin) {
        // Skin is written with no check.
        PlayerPrefs.SetInt("_PLAYER_SKIN", skin);
    }
}
