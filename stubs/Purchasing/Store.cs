// Stand-in for the in-app store (the game names no Unity IAP API): nothing is paid, so a purchase fails unless a
// test's own call set TestApprove; prices are only those the host lists in Prices.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class Store
    {
        public static bool TestApprove { get; set; }

        // Localized price text by product id.
        public static Dictionary<string, string> Prices { get; } = new Dictionary<string, string>();

        public static string GetPriceString(string productId)
        {
            return productId != null && Prices.TryGetValue(productId, out var price) ? price : string.Empty;
        }

        public static bool Purchase(string productId)
        {
            Debug.Log($"[Store] Purchase {productId}: {(TestApprove ? "paid" : "unpaid")}");
            return TestApprove;
        }
    }
}
