// Stands in for Google Mobile Ads' BannerView (GoogleMobileAds.Api): a banner ad at a screen edge. No ad
// server is reachable here, so a banner never loads.
using System;

namespace GoogleMobileAds.Api
{
	public class BannerView
	{
		/// <summary>Pixels per density-independent unit of the stand-in phone's screen (1080 px for 360 units).</summary>
		const float Density = 3f;

		readonly AdSize size;

		public event Action OnBannerAdLoaded;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			size = adSize;
		}

		/// <summary>No banner arrives, so OnBannerAdLoaded is never raised.</summary>
		public void LoadAd(AdRequest request) { }

		/// <summary>There is no screen to draw the banner on here.</summary>
		public void Show() { }

		/// <summary>Nothing is held here to release.</summary>
		public void Destroy() { }

		public float GetHeightInPixels() => size.Height * Density;
	}
}
