/// <summary>
/// The kinds of advertisement the providers cache and show.
/// </summary>
public enum AdvertisementType
{
	AdsAndVideoInterstitial,
	RewardedVideo
}
