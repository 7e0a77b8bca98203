// Stands in for Google Mobile Ads' InterstitialAd (GoogleMobileAds.Api): a full-screen ad. No ad server
// is reachable here, so a load answers with an error.
// There is no screen to show it on: a shown ad is dismissed at once (OnAdFullScreenContentClosed).
using System;

namespace GoogleMobileAds.Api
{
	public class InterstitialAd
	{
		bool used;

		public event Action OnAdFullScreenContentClosed;

		InterstitialAd() { }

		/// <summary>Answers at once through the callback, with an error.</summary>
		public static void Load(string adUnitId, AdRequest request, Action<InterstitialAd, LoadAdError> adLoadCallback)
		{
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
