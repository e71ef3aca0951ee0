// Ads are a service not rebuilt: no video is ever available, and a video asked for answers VideoCanceled.
public class AdsController : Singleton<AdsController>
{
    public void RequestVideo()
    {
    }

    public bool IsVideoAvailable()
    {
        return false;
    }

    public void ShowVideo(GameSettings.IPurchaser purchaser)
    {
        purchaser.OnBuyFinished(BuyingStatus.VideoCanceled);
    }
}
