// Stand-in for the Android device: the contacts provider, over the address book in
// DEVICE_HOME/contacts.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Database;
using Android.Headless;
using Android.Provider;
using Newtonsoft.Json.Linq;

namespace Android.Database
{
    public interface ICursor : IDisposable
    {
        bool MoveToFirst();
        bool MoveToNext();
        int GetColumnIndex(string columnName);
        string GetString(int columnIndex);
    }
}

namespace Android.Provider
{
    public static class ContactsContract
    {
        public static class Contacts
        {
            public static Android.Net.Uri ContentUri { get; } = Android.Net.Uri.Parse("content://com.android.contacts/contacts");

            public static class InterfaceConsts
            {
                public const string LookupKey = "lookup";
            }
        }

        public static class Data
        {
            public static Android.Net.Uri ContentUri { get; } = Android.Net.Uri.Parse("content://com.android.contacts/data");

            public static class InterfaceConsts
            {
                public const string LookupKey = "lookup";
                public const string Mimetype = "mimetype";
            }
        }

        public static class CommonDataKinds
        {
            public static class Email
            {
                public const string ContentItemType = "vnd.android.cursor.item/email_v2";
                public const string Address = "data1";
            }

            public static class Phone
            {
                public const string ContentItemType = "vnd.android.cursor.item/phone_v2";
                public const string Number = "data1";
            }

            public static class StructuredName
            {
                public const string ContentItemType = "vnd.android.cursor.item/name";
                public const string GivenName = "data2";
                public const string FamilyName = "data3";
                public const string Prefix = "data4";
                public const string Suffix = "data6";
            }

            public static class StructuredPostal
            {
                public const string ContentItemType = "vnd.android.cursor.item/postal-address_v2";
                public const string Street = "data4";
                public const string Pobox = "data5";
                public const string City = "data7";
                public const string Region = "data8";
                public const string Postcode = "data9";
                public const string Country = "data10";
            }

            public static class Organization
            {
                public const string ContentItemType = "vnd.android.cursor.item/organization";
                public const string Company = "data1";
            }
        }
    }
}

namespace Android.Content
{
    /// <summary>
    /// Reads contacts.json: [{ "prefix", "first", "last", "suffix", "emails": [..], "phones": [..],
    /// "address": { "street", "pobox", "city", "region", "postcode", "country" }, "company" }].
    /// </summary>
    public class ContentResolver
    {
        /// <summary>
        /// Only the contacts URI is told apart by its text, and any other URI reads the data rows.
        /// The sort order is ignored, so rows keep the order of contacts.json.
        /// </summary>
        public ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            var rows = uri.ToString() == ContactsContract.Contacts.ContentUri.ToString() ? _Contacts() : _DataRows();

            if (selection != null)
            {
                // Only "column=? AND column=?" selections are understood, not general SQL. Each
                // term's column is matched by position against selectionArgs, so "lookup = ? AND
                // mimetype = ?" with {"contact-2", name type} keeps the second contact's name row.
                var terms = selection.Split(new[] { " AND " }, StringSplitOptions.None).Select(t => t.Split('=')[0].Trim()).ToArray();
                rows = rows.Where(row => terms.Select((column, i) => row.TryGetValue(column, out var v) && v == selectionArgs[i]).All(match => match)).ToList();
            }

            var columns = projection ?? rows.SelectMany(r => r.Keys).Distinct().ToArray();
            return new Cursor(columns, rows);
        }

        static JArray _Book()
        {
            var file = Path.Combine(HeadlessDevice.Current.Home, "contacts.json");
            // With no contacts.json, the address book is empty and every query gives a cursor with
            // no rows.
            return File.Exists(file) ? JArray.Parse(File.ReadAllText(file)) : new JArray();
        }

        /// <summary>
        /// Lookup keys come from each contact's position in contacts.json, so "contact-1" is the
        /// first entry. Reordering the file changes the keys, unlike Android's lookup keys, which
        /// stay stable.
        /// </summary>
        static List<Dictionary<string, string>> _Contacts() =>
            _Book().Select((c, i) => new Dictionary<string, string> { ["lookup"] = "contact-" + (i + 1) }).ToList();

        static List<Dictionary<string, string>> _DataRows()
        {
            var rows = new List<Dictionary<string, string>>();
            var kinds = ContactsContract.CommonDataKinds.StructuredName.ContentItemType;
            int i = 0;
            foreach (var contact in _Book())
            {
                string lookup = "contact-" + (++i);
                Dictionary<string, string> Row(string mimetype, params (string Column, JToken Value)[] data)
                {
                    var row = new Dictionary<string, string> { ["lookup"] = lookup, ["mimetype"] = mimetype };
                    foreach (var (column, value) in data)
                        row[column] = (string)value;
                    rows.Add(row);
                    return row;
                }

                Row(kinds, ("data4", contact["prefix"]), ("data2", contact["first"]), ("data3", contact["last"]), ("data6", contact["suffix"]));
                foreach (var email in contact["emails"] ?? new JArray())
                    Row(ContactsContract.CommonDataKinds.Email.ContentItemType, ("data1", email));
                foreach (var phone in contact["phones"] ?? new JArray())
                    Row(ContactsContract.CommonDataKinds.Phone.ContentItemType, ("data1", phone));
                if (contact["address"] is JObject a)
                    Row(ContactsContract.CommonDataKinds.StructuredPostal.ContentItemType, ("data4", a["street"]), ("data5", a["pobox"]),
                        ("data7", a["city"]), ("data8", a["region"]), ("data9", a["postcode"]), ("data10", a["country"]));
                if (contact["company"] != null)
                    Row(ContactsContract.CommonDataKinds.Organization.ContentItemType, ("data1", contact["company"]));
            }
            return rows;
        }

        class Cursor : ICursor
        {
            readonly string[] _columns;
            readonly List<Dictionary<string, string>> _rows;
            int _position = -1;

            public Cursor(string[] columns, List<Dictionary<string, string>> rows)
            {
                _columns = columns;
                _rows = rows;
            }

            public bool MoveToFirst() => (_position = 0) < _rows.Count;

            public bool MoveToNext() => ++_position < _rows.Count;

            public int GetColumnIndex(string columnName) => Array.IndexOf(_columns, columnName);

            public string GetString(int columnIndex) =>
                _rows[_position].TryGetValue(_columns[columnIndex], out var value) ? value : null;

            public void Dispose() { }
        }
    }
}
