// Stand-in for Prime31's GoogleIAB (Google Play in-app billing). There is no Google Play here: billing
// is not supported, so every call only reports what it would do and that it failed; nothing is bought
// and the billing listener's success messages never come.
using UnityEngine;

public class GoogleIAB
{
	public static void init(string publicKey)
	{
		Engine.Report("billing", "init: billing not supported");
	}

	public static void queryInventory(string[] skus)
	{
		Engine.Report("billing", "query inventory (" + string.Join(", ", skus) + "): billing not supported");
	}

	public static void purchaseProduct(string sku)
	{
		Engine.Report("billing", "purchase " + sku + " failed: billing not supported");
	}
}
