// Stand-in for Plugin.InAppBilling (not served here): a store that connects and answers unpaid
// (no purchase) unless a test's own call has set NextPurchase.
using System;
using System.Threading.Tasks;

namespace Plugin.InAppBilling
{
    public enum ItemType { InAppPurchase }

    public enum PurchaseError { GeneralError, UserCancelled, ItemUnavailable, ServiceUnavailable }

    public class InAppBillingPurchase
    {
        public string Id { get; set; }
    }

    public class InAppBillingPurchaseException : Exception
    {
        public PurchaseError PurchaseError { get; }

        public InAppBillingPurchaseException(PurchaseError error) : base(error.ToString())
        {
            PurchaseError = error;
        }
    }

    public class InAppBilling
    {
        /// <summary>Set only by a test; the purchase the store hands out once.</summary>
        public InAppBillingPurchase NextPurchase { get; set; }

        public bool IsConnected { get; private set; }

        public Task<bool> ConnectAsync()
        {
            IsConnected = true;
            return Task.FromResult(true);
        }

        public Task DisconnectAsync()
        {
            IsConnected = false;
            return Task.CompletedTask;
        }

        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType)
        {
            if (!IsConnected)
                throw new InAppBillingPurchaseException(PurchaseError.ServiceUnavailable);

            var purchase = NextPurchase;
            NextPurchase = null;
            return Task.FromResult(purchase);
        }
    }

    public static class CrossInAppBilling
    {
        public static InAppBilling Current { get; } = new InAppBilling();
    }
}
