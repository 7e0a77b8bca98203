// Stands in for Google Mobile Ads' AdRequest, AdSize and LoadAdError (GoogleMobileAds.Api): what an ad
// request carries, a banner's size, and the error a failed load answers with.
namespace GoogleMobileAds.Api
{
	public class AdRequest { }

	public class AdSize
	{
		/// <summary>The standard banner, 320 × 50 density-independent units.</summary>
		public static readonly AdSize Banner = new AdSize(320, 50);

		public int Width { get; }
		public int Height { get; }

		public AdSize(int width, int height)
		{
			Width = width;
			Height = height;
		}
	}

	/// <summary>No ad server is reachable here, so every load that is not switched on by a test fails with this.</summary>
	public class LoadAdError { }
}
