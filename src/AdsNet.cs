/// <summary>
/// Names four networks, whose implicit integer values run 0 to 3 in declaration order.
/// </summary>
public enum AdsNet
{
	AdMob,
	Tapjoy,
	iAd,
	Upsight
}
