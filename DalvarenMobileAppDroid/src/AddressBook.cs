/*
 * Reads the device's contacts into ContactJSON objects once the user has answered a runtime
 * READ_CONTACTS request. GetContacts first awaits GetPermission. That method asks MainActivity to
 * show the request and waits on a TaskCompletionSource, which completes when MainActivity calls
 * the static PermissionResolved; the granted status is then read back from the system.
 * createContactList walks every row of the contacts table, and for each row getContact reads its
 * lookup key and fills email, phone, name, address and company fields through getDetails queries
 * on the data table. Values that don't fit a named field, and per-contact error messages, go into
 * the contact's Extra list.
 */
using Android.App;
using Android.Database;
using Android.Provider;
using AndroidX.Core.Content;
using Dalvaren.MobileApp.Common;
using Dalvaren.Shared.JSON;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AndroidPermission = Android.Content.PM.Permission;

[assembly: Xamarin.Forms.Dependency(typeof(Dalvaren.MobileApp.Droid.AddressBook))]

namespace Dalvaren.MobileApp.Droid
{
    /// <summary>
    /// Registered by the assembly Dependency attribute above, so shared code can obtain it as
    /// IAddressBook through Xamarin.Forms DependencyService.
    /// </summary>
    class AddressBook : IAddressBook
    {
        /// <summary>
        /// Replaced at the start of each GetPermission call; the handler completes whichever
        /// instance the field holds when it fires.
        /// </summary>
        TaskCompletionSource<object> tcs;

        public async Task<List<ContactJSON>> GetContacts()
        {
            // Suspends until the user has answered the system permission dialog.
            var status = await GetPermission();
            if (status != AndroidPermission.Granted)
            {
                // Denial surfaces as an exception rather than an empty list, so callers must catch
                // it.
                throw new Exception("Permission Denied");
            }

            return createContactList();
        }

        /// <summary>
        /// Static so MainActivity can raise it without holding an AddressBook instance;
        /// GetPermission subscribes to it once per request.
        /// </summary>
        static event EventHandler PermissionRequestResolved;

        public static void PermissionResolved()
        {
            // With no pending request there are no subscribers and the call does nothing.
            if (PermissionRequestResolved != null)
            {
                PermissionRequestResolved(null, null);
            }
        }

        private async Task<AndroidPermission> GetPermission()
        {
            tcs = new TaskCompletionSource<object>();
            // Subscribing before the request is issued means a result that arrives immediately is
            // still seen.
            PermissionRequestResolved += AddressBook_PermissionRequestResolved;

            MainActivity.Instance.RequestContactPermissions();

            // Resumes only after PermissionResolved runs; the grant results MainActivity receives
            // aren't passed along, so the status is read afresh from the system below.
            await tcs.Task;

            return ContextCompat.CheckSelfPermission(Application.Context, Android.Manifest.Permission.ReadContacts);
        }

        private void AddressBook_PermissionRequestResolved(object sender, EventArgs e)
        {
            // The handler unsubscribes itself, so each subscription fires at most once and
            // repeated requests don't stack handlers.
            PermissionRequestResolved -= AddressBook_PermissionRequestResolved;
            // TrySetResult doesn't throw if the task has already completed.
            tcs.TrySetResult(null);
        }

        private List<ContactJSON> createContactList()
        {
            // Contacts table, one row per aggregated contact.
            global::Android.Net.Uri uri = ContactsContract.Contacts.ContentUri;

            // Only the column name is used: the query below passes null as its projection, so all
            // columns come back and the lookup key is read by name.
            string[] projection = { ContactsContract.Contacts.InterfaceConsts.LookupKey };

            List<ContactJSON> list = new List<ContactJSON>();

            // Records progress and becomes the message of the wrapping exception; a failure while
            // handling the third row reports "do 3", and if Query yields null the failure on
            // MoveToFirst reports "using".
            string step = "Initial";

            try
            {
                using (ICursor cur = global::Android.App.Application.Context.ApplicationContext.ContentResolver.Query(uri, null, null, null, null))
                {
                    step = "using";
                    // An empty contacts table makes this false, and an empty list is returned.
                    if (cur.MoveToFirst())
                    {
                        step = "movetofirst";
                        int count = 0;
                        do
                        {
                            count++;
                            step = "do " + count;

                            // getContact catches its own errors, so one bad contact doesn't abort
                            // the loop.
                            ContactJSON contact = getContact(cur, projection);

                            list.Add(contact);
                            step = "add contact " + count;
                        } while (cur.MoveToNext());
                    }
                }

                return list;
            }
            catch (Exception e)
            {
                // The original exception is kept as InnerException.
                throw new Exception(step, e);
            }
        }

        /// <summary>
        /// Each getter may throw; the catch records only the message in Extra and skips every
        /// getter after the failing one, so a phone failure leaves name, address and company unset.
        /// The contact is still returned and added to the list.
        /// </summary>
        private ContactJSON getContact(ICursor cur, string[] projection)
        {
            ContactJSON contact = new ContactJSON();
            // Shared by getEmails and getPhones for overflow values and by the catch below for
            // error text.
            contact.Extra = new List<string>();

            try
            {
                // This will return the lookup key
                string lookupKey = cur.GetString(cur.GetColumnIndex(projection[0]));

                getEmails(lookupKey, contact);
                getPhones(lookupKey, contact);
                getName(lookupKey, contact);
                getAddress(lookupKey, contact);
                getCompany(lookupKey, contact);
            }
            catch (Exception e)
            {
                contact.Extra.Add("Error: " + e.Message);
            }

            return contact;
        }

        private void getEmails(string lookupKey, ContactJSON contact)
        {
            string[] proj = {
                    ContactsContract.CommonDataKinds.Email.Address,
            };

            // Progress marker for the error message. Extra addresses bump it twice per row: the
            // third address is read at step 5 (then 6), the fourth at step 7.
            int i = 0;

            try
            {
                using (ICursor cur = getDetails(lookupKey, ContactsContract.CommonDataKinds.Email.ContentItemType, proj))
                {
                    if (cur.MoveToFirst())
                    {
                        i = 1;
                        // First address row goes to EmailAddress, the second to EmailAddress2, any
                        // further ones to Extra; no sort order is given, so row order is the
                        // provider's default.
                        contact.EmailAddress = cur.GetString(cur.GetColumnIndex(ContactsContract.CommonDataKinds.Email.Address));

                        i = 2;
                        if (cur.MoveToNext())
                        {
                            i = 3;
                            contact.EmailAddress2 = cur.GetString(cur.GetColumnIndex(ContactsContract.CommonDataKinds.Email.Address));

                            i = 4;
                            while (cur.MoveToNext())
                            {
                                i++;
                                contact.Extra.Add(cur.GetString(cur.GetColumnIndex(ContactsContract.CommonDataKinds.Email.Address)));
                                i++;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the original exception's message text carries over; getContact catches this
                // and stores it in Extra.
                throw new Exception("There was a problem grabbing an email at step " + i + ". " + ex.Message);
            }
        }

        private void getPhones(string lookupKey, ContactJSON contact)
        {
            string[] proj = {
                    ContactsContract.CommonDataKinds.Phone.Number,
            };

            int i = 0;

            try
            {
                using (ICursor cur = getDetails(lookupKey, ContactsContract.CommonDataKinds.Phone.ContentItemType, proj))
                {
                    i = 1;
                    // The first number goes to PhoneNumber and the rest are appended to Extra,
                    // mixed with any extra email addresses.
                    if (cur.MoveToFirst())
                    {
                        i = 2;
                        contact.PhoneNumber = cur.GetString(cur.GetColumnIndex(ContactsContract.CommonDataKinds.Phone.Number));

                        i = 3;
                        while (cur.MoveToNext())
                        {
                            i++;
                            contact.Extra.Add(cur.GetString(cur.GetColumnIndex(ContactsContract.CommonDataKinds.Phone.Number)));
                            i++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("There was a problem grabbing a phone number at step " + i + ". " + ex.Message);
            }
        }

        private void getName(string lookupKey, ContactJSON contact)
        {
            string[] proj = {
                    ContactsContract.CommonDataKinds.StructuredName.Prefix,
                    ContactsContract.CommonDataKinds.StructuredName.GivenName,
                    ContactsContract.CommonDataKinds.StructuredName.FamilyName,
                    ContactsContract.CommonDataKinds.StructuredName.Suffix,
            };

            int i = 0;

            try
            {
                using (ICursor cur = getDetails(lookupKey, ContactsContract.CommonDataKinds.StructuredName.ContentItemType, proj))
                {
                    i = 1;
                    // Only the first structured-name row is used; any further rows are ignored.
                    if (cur.MoveToFirst())
                    {
                        i = 2;
                        contact.Prefix = cur.GetString(cur.GetColumnIndex(ContactsContract.CommonDataKinds.StructuredName.Prefix));

                        i = 3;
                        contact.FirstName = cur.GetString(cur.GetColumnIndex(ContactsContract.CommonDataKinds.StructuredName.GivenName));

                        i = 4;
                        contact.LastName = cur.GetString(cur.GetColumnIndex(ContactsContract.CommonDataKinds.StructuredName.FamilyName));

                        i = 5;
                        contact.Suffix = cur.GetString(cur.GetColumnIndex(ContactsContract.CommonDataKinds.StructuredName.Suffix));
                        i = 6;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("There was a problem grabbing a name at step " + i + ". " + ex.Message);
            }
        }

        private void getAddress(string lookupKey, ContactJSON contact)
        {
            string[] proj =
                    {
                        ContactsContract.CommonDataKinds.StructuredPostal.Street,
						ContactsContract.CommonDataKinds.StructuredPostal.Pobox,
                        ContactsContract.CommonDataKinds.StructuredPostal.City,
                        ContactsContract.CommonDataKinds.StructuredPostal.Region,
                        ContactsContract.CommonDataKinds.StructuredPostal.Postcode,
                        ContactsContract.CommonDataKinds.StructuredPostal.Country,
                    };

            int i = 0;

            try
            {
                using (ICursor cur = getDetails(lookupKey, ContactsContract.CommonDataKinds.StructuredPostal.ContentItemType, proj))
                {
                    i = 1;
                    if (cur.MoveToFirst())
                    {
                        i = 2;
                        contact.StreetAddress1 = cur.GetString(cur.GetColumnIndex(ContactsContract.CommonDataKinds.StructuredPostal.Street));

                        i = 3;
                        // The PO box column fills StreetAddress2.
                        contact.StreetAddress2 = cur.GetString(cur.GetColumnIndex(ContactsContract.CommonDataKinds.StructuredPostal.Pobox));

                        i = 4;
                        contact.City = cur.GetString(cur.GetColumnIndex(ContactsContract.CommonDataKinds.StructuredPostal.City));

                        i = 5;
                        contact.State = cur.GetString(cur.GetColumnIndex(ContactsContract.CommonDataKinds.StructuredPostal.Region));

                        i = 6;
                        contact.ZipCode = cur.GetString(cur.GetColumnIndex(ContactsContract.CommonDataKinds.StructuredPostal.Postcode));

                        i = 7;
                        contact.Country = cur.GetString(cur.GetColumnIndex(ContactsContract.CommonDataKinds.StructuredPostal.Country));
                        i = 8;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("There was a problem grabbing an address at step " + i + ". " + ex.Message);
            }
        }

        private void getCompany(string lookupKey, ContactJSON contact)
        {
            string[] proj = {
                    ContactsContract.CommonDataKinds.Organization.Company
            };

            int i = 0;

            try
            {
                using (ICursor cur = getDetails(lookupKey, ContactsContract.CommonDataKinds.Organization.ContentItemType, proj))
                {
                    i = 1;
                    // Only the first organization row is used.
                    if (cur.MoveToFirst())
                    {
                        i = 2;
                        contact.Company = cur.GetString(cur.GetColumnIndex(ContactsContract.CommonDataKinds.Organization.Company));
                        i = 3;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("There was a problem grabbing a company at step " + i + ". " + ex.Message);
            }
        }

        /// <summary>
        /// Returns a cursor over data-table rows matching both the lookup key and the MIME type.
        /// The values are bound to the ? placeholders as selection arguments rather than spliced
        /// into the SQL text. The caller owns the cursor and disposes it with using; the sort order
        /// is null.
        /// </summary>
        private ICursor getDetails(string lookupKey, string mimeType, string[] proj)
        {
            var uri = ContactsContract.Data.ContentUri;
            string selection = ContactsContract.Data.InterfaceConsts.LookupKey + " = ? AND " +
                    ContactsContract.Data.InterfaceConsts.Mimetype + " = ?";
            string[] selectionArgs = { lookupKey, mimeType };
            return global::Android.App.Application.Context.ApplicationContext.ContentResolver.Query(uri, proj, selection, selectionArgs, null);
        }
    }
}
