// Stands in for Google Mobile Ads' AdRequest, AdSize and LoadAdError (GoogleMobileAds.Api): what an ad
// request carries, a banner's size, and the error a failed load answers with.
namespace GoogleMobileAds.Api
{
	public class AdRequest { }

	public class AdSize
	{
		/// <summary>The standard banner, 320 × 50 density-independent units; only its height is read.</summary>
		public static readonly AdSize Banner = new AdSize(50);

		public int Height { get; }

		AdSize(int height)
		{
			Height = height;
		}
	}

	/// <summary>No ad server is reachable here, so every load fails with this.</summary>
	public class LoadAdError { }
}
