/*
 * Holds a flat contact record tied to an account by AccountID: names, two email addresses, a
 * postal address, a phone number and a company. It inherits BaseJSON, so it serializes through
 * ToJSONString.
 */
using System.Collections.Generic;

namespace Dalvaren.Shared.JSON
{
    public class ContactJSON : BaseJSON
    {
        public int ContactID { get; set; }
        public int AccountID { get; set; }
        public string EmailAddress { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string Salutation { get; set; }
        public string StreetAddress1 { get; set; }
        public string StreetAddress2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
        public string Country { get; set; }
        public string PhoneNumber { get; set; }
        public string EmailAddress2 { get; set; }
        public string Company { get; set; }
        public string Prefix { get; set; }
        public string Suffix { get; set; }
        /// <summary>
        /// Extra holds further string values with no names attached and stays null unless a caller
        /// assigns a list.
        /// </summary>
        public List<string> Extra { get; set; }
    }
}
