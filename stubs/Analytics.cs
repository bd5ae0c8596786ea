// Stands in for Unity Analytics (UnityEngine.Analytics): events and transactions are recorded in
// Analytics.Recorded instead of being sent; cleared by Engine.OnReset.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public class AnalyticsRecord
	{
		public string name;
		public Dictionary<string, object> data;
	}

	public static class Analytics
	{
		public static readonly List<AnalyticsRecord> Recorded = new List<AnalyticsRecord>();

		static Analytics()
		{
			Engine.OnReset += Recorded.Clear;
		}

		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) =>
			Recorded.Add(new AnalyticsRecord { name = customEventName, data = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData) });

		/// <summary>
		/// Ignores signature and records a custom event named Transaction, where Unity sends a
		/// transaction to its service.
		/// </summary>
		public static void Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature) =>
			CustomEvent("Transaction", new Dictionary<string, object> { { "productId", productId }, { "amount", amount }, { "currency", currency }, { "receipt", receiptPurchaseData } });
	}
}
