using System;
using System.Linq;
using Dalvaren.MobileApp;
using Dalvaren.MobileApp.Common;
using Dalvaren.Shared.Mobile;
using Plugin.InAppBilling;
using Xunit;

namespace Dalvaren.Tests
{
    /// <summary>Error reporting and in-app purchase, called on the app as the device started it.</summary>
    public class AppServicesTests
    {
        [Fact]
        public void ErrorReporting_PostsMessageNotesAccountSeverityAndStackTrace()
        {
            using var phone = Phone.SignedIn();
            var errors = App.ViewModel.ErrorHelper;
            var account = App.ViewModel.AccountID;

            Assert.True(errors.LogErrorAsync("Upload failed", "on the guest list", account, null).Result.Success);
            var logged = Phone.Service.Errors.Last();
            // The stored record keeps the signed-in account's id, and its severity is the byte
            // value of Err.
            Assert.Equal(("Upload failed", "on the guest list", account, (byte)MobileError.SeverityValue.Err), (logged.Message, logged.Notes, logged.AccountID.Value, logged.Severity));

            Exception thrown;
            // Throwing and catching the exception gives it a real stack trace, which includes this
            // test method's name as checked below. Passing a null account stores a null AccountID.
            try { throw new InvalidOperationException("No cache"); } catch (Exception ex) { thrown = ex; }
            errors.LogExceptionAsync(thrown, "startup", null, MobileError.SeverityValue.Warn).Wait();
            logged = Phone.Service.Errors.Last();
            Assert.Equal(("No cache", "startup", null, (byte)MobileError.SeverityValue.Warn), (logged.Message, logged.Notes, logged.AccountID, logged.Severity));
            Assert.Contains(nameof(ErrorReporting_PostsMessageNotesAccountSeverityAndStackTrace), logged.StackTrace);
        }

        [Fact]
        public void InAppPurchase_UnpaidIsReportedCancelled_APurchaseIsReportedPaid()
        {
            using var phone = Phone.SignedIn();
            // No purchase is queued on the billing stub, so the purchase is reported as failed and
            // the service marks payment pay-1 as cancelled with the same message.
            var unpaid = InAppPurchases.PurchaseItem("gold_pack", "pay-1").Result;
            Assert.Equal((false, "No purchase was made"), (unpaid.Success, unpaid.Message));
            var payment = Phone.Service.Payments["pay-1"];
            Assert.Equal(("cancelled", "No purchase was made"), (payment.Status, payment.Message));

            // Setting NextPurchase makes the next purchase succeed, and the service stores its id
            // as the payment's TransactionID.
            CrossInAppBilling.Current.NextPurchase = new InAppBillingPurchase { Id = "GPA.3345-1" };
            var paid = InAppPurchases.PurchaseItem("gold_pack", "pay-2").Result;
            Assert.Equal((true, "Payment pay-2 paid"), (paid.Success, paid.Message));
            Assert.Equal(("paid", "GPA.3345-1"), (Phone.Service.Payments["pay-2"].Status, Phone.Service.Payments["pay-2"].TransactionID));
            Assert.Contains("Start Purchase: productid = gold_pack paymentid = pay-2", InAppPurchases.Log);
            Assert.Contains("In app purchase paid.", InAppPurchases.Log);
        }
    }
}
