// Stands in for Google Mobile Ads' AdPosition (GoogleMobileAds.Api): the screen edge a banner stands at.
namespace GoogleMobileAds.Api
{
	public enum AdPosition
	{
		Top,
		Bottom
	}
}
