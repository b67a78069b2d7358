// Stand-in for the store's billing behind MyIAP (Unity IAP / Google Play Billing): every purchase answers unpaid.
// Only a test's own call to SetPaidForTest(true) makes it answer paid, until the next EngineHost.Reset.
using System;
using UnityEngine;

public static class Billing
{
    static bool paid;

    static Billing() { EngineHost.OnReset += () => paid = false; }

    public static void SetPaidForTest(bool value) { paid = value; }

    public static void Purchase(string productId, Action<string, string> onPaid, Action<string, string> onFailed)
    {
        Debug.Log("Billing: purchase " + productId + (paid ? " paid" : " unpaid"));
        if (paid) onPaid(productId, "receipt-" + Guid.NewGuid().ToString("N"));
        else onFailed(productId, "unpaid");
    }
}
