// In-app purchases. A purchase goes to the store's billing; only its paid answer (OnPurchased) keeps
// the receipt in IAPData and grants the product through EventBuyItem. A receipt kept but not yet
// granted (the game closed in between) is granted by UpdateIssuePurchase.
public class MyIAP
{
	private static MyIAP _instance;

	public static MyIAP instance
	{
		get
		{
			if (_instance == null)
				_instance = new MyIAP();
			return _instance;
		}
	}

	public bool isInit { get; private set; }

	public void Init()
	{
		if (isInit)
			return;
		isInit = true;
		UpdateIssuePurchase();
	}

	public void Buy(string productId)
	{
		if (!isInit)
			Init();
		Analytics.BuyInapp(productId);
		Billing.Purchase(productId, OnPurchased, OnPurchaseFailed);
	}

	// The billing's answer for a paid purchase.
	public void OnPurchased(string productId, string receipt)
	{
		IAPData.Add(productId, receipt);
		Grant(productId, receipt);
	}

	public void OnPurchaseFailed(string productId, string reason)
	{
		Analytics.PurchaseError(productId, reason);
	}

	public void UpdateIssuePurchase()
	{
		foreach (var info in IAPData.Load().buyList.ToArray())
		{
			if (!info.isIssued)
				Grant(info.productName, info.receipt);
		}
	}

	private void Grant(string productId, string receipt)
	{
		// Marked as granted first, so a failing listener cannot make it granted twice.
		IAPData.IssueSet(receipt, true);
		Analytics.Purchase(productId, receipt);
		Events.instance.Raise(new EventBuyItem(productId));
	}
}
