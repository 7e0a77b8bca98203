// Stands in for Google Mobile Ads' InterstitialAd (GoogleMobileAds.Api): a full-screen ad. No ad server
// is reachable here, so a load answers with an error, unless a test sets InterstitialAd.LoadForTest.
// There is no screen to show it on: a shown ad is dismissed at once (OnAdFullScreenContentClosed).
using System;

namespace GoogleMobileAds.Api
{
	public class InterstitialAd
	{
		/// <summary>Test switch: while true, Load answers with an ad instead of an error.</summary>
		public static bool LoadForTest { get; set; }

		bool used;

		public event Action OnAdFullScreenContentClosed;

		InterstitialAd() { }

		/// <summary>Answers at once through the callback: an ad, or an error.</summary>
		public static void Load(string adUnitId, AdRequest request, Action<InterstitialAd, LoadAdError> adLoadCallback)
		{
			if (LoadForTest)
				adLoadCallback(new InterstitialAd(), null);
			else
				adLoadCallback(null, new LoadAdError());
		}

		/// <summary>An ad shows once, and not after Destroy.</summary>
		public bool CanShowAd() => !used;

		public void Show()
		{
			used = true;
			if (OnAdFullScreenContentClosed != null)
				OnAdFullScreenContentClosed();
		}

		public void Destroy() => used = true;
	}
}
