/*
 * Static helpers that turn packed 0xRRGGBB values into Unity colors and rebuild a color with a new
 * alpha.
 */
using UnityEngine;

public class ColorUtils : MonoBehaviour
{

    public static Color HexToColor(uint HexVal, float alpha = 1)
    {
        // Each channel is shifted down and masked to one byte, so 0x112233 gives R 17, G 34, B 51,
        // each divided by 255.
        float R = ((HexVal >> 16) & 0xFF);
        float G = ((HexVal >> 8) & 0xFF);
        float B = ((HexVal) & 0xFF);

        return new Color(R / 255.0f, G / 255.0f, B / 255.0f, alpha);
    }

    public static Color SetAlpha(Color color, int alpha = 255)
    {
        // Scales a 0 to 255 alpha into Unity's 0 to 1 range, so 128 becomes about 0.502.
        return new Color(color.r, color.g, color.b, alpha / 255f);
    }

    public static Color SetAlpha(Color color, float alpha = 1)
    {
        return new Color(color.r, color.g, color.b, alpha);
    }
}
