/// <summary>
/// The game's ad calls, handed on to the MoPub ad network.
/// </summary>
public static class GameAD
{
    /// <summary>
    /// These names are passed unchanged as the ad unit ids. The rewarded video uses one id to
    /// request, show and check, so those three calls refer to the same unit.
    /// </summary>
    private const string BannerId = "banner";
    private const string InterstitialId = "interstitial";
    private const string RewardedVideoId = "rewardedVideo";

    public static void CreateBanner()
    {
        MoPub.CreateBanner(BannerId);
    }

    public static void LoadInterInterstitial()
    {
        MoPub.RequestInterstitialAd(InterstitialId);
    }

    public static void LoadRewardedVideo()
    {
        MoPub.RequestRewardedVideo(RewardedVideoId);
    }

    /// <summary>
    /// customData is passed through as given.
    /// </summary>
    public static void ShowRewardedVideo(string customData)
    {
        MoPub.ShowRewardedVideo(RewardedVideoId, customData);
    }

    public static bool IsLoadRewardedVideo()
    {
        return MoPub.HasRewardedVideo(RewardedVideoId);
    }
}
