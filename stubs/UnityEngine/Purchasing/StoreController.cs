// Stands in for Unity's in-app purchasing (UnityEngine.Purchasing): the store controller that buys a
// product and answers through a callback. No app store is reachable here, so every purchase answers
// unpaid, unless a test sets StoreController.AnswerPaid.
using System;

namespace UnityEngine.Purchasing
{
	public static class StoreController
	{
		/// <summary>Test switch: while true, a purchase answers paid.</summary>
		public static bool AnswerPaid { get; set; }

		/// <summary>Buys the product; onAnswer gets whether it was paid.</summary>
		public static void InitiatePurchase(string productId, Action<bool> onAnswer)
		{
			onAnswer(AnswerPaid);
		}
	}
}
