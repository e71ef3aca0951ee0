/// <summary>
/// Purchase outcome; AdsButton treats anything but Bought as a failure.
/// </summary>
public enum BuyingStatus
{
    Bought,
    NotEnough,
    VideoCanceled
}
