// Stand-in for the app store's billing (Unity IAP): every purchase answers unpaid unless a
// test's own code set Pays. Results are given at once.
using System;

namespace UnityEngine.Purchasing
{
    public static class BillingStore
    {
        /// <summary>false: every purchase answers unpaid; only a test's own code may set it.</summary>
        public static bool Pays;

        /// <summary>Buys the product and answers (productId, paid).</summary>
        public static void Purchase(string productId, Action<string, bool> onResult)
        {
            onResult(productId, Pays);
        }

        /// <summary>Restores earlier purchases and answers whether any were restored.</summary>
        public static void RestoreTransactions(Action<bool> onResult)
        {
            onResult(Pays);
        }
    }
}
