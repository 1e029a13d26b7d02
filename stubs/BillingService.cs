// Stand-in for the app store's billing service behind MenuStore: it starts a purchase of a
// product id and later reports it. No store here: every purchase ends unpaid, unless a test's
// own call to AnswerPaidForTest says otherwise.
using System.Collections.Generic;

public static class BillingService
{
	static readonly List<string> pending = new List<string>();
	static bool answerPaid;

	public static void AnswerPaidForTest(bool paid) { answerPaid = paid; }

	public static bool StartPurchase(string productId)
	{
		pending.Add(productId);
		return true;
	}

	/// <summary>Ends the pending purchases and returns the ids of those paid.</summary>
	public static List<string> TakePaid()
	{
		var paid = answerPaid ? new List<string>(pending) : new List<string>();
		pending.Clear();
		return paid;
	}
}
