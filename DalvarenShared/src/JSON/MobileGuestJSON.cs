using Newtonsoft.Json;
using System.Collections.Generic;

namespace Dalvaren.Shared.JSON
{
    /// <summary>
    /// Short keys keep mobile payloads small; the client must use the same keys.
    /// </summary>
    public class MobileGuestJSON
    {
        /// <summary>
        /// Card Envelope Greeting.
        /// </summary>
        [JsonProperty("gr")]
        public string EnvelopeGreeting { get; set; }

        [JsonProperty("pn")]
        public string ParentName { get; set; }


        /// <summary>
        /// JsonIgnore keeps SortName out of the JSON, so it is never round-tripped.
        /// </summary>
        [JsonIgnore]
        public string SortName { get; set; }


        /// <summary>
        /// Guest ID.
        /// </summary>
        [JsonProperty("g")]
        public int GuestID { get; set; }
        /// <summary>
        /// Addl Guest ID.
        /// </summary>
        [JsonProperty("ga")]
        public int? GuestAddlID { get; set; }
        /// <summary>
        /// Guest Type.
        /// </summary>
        [JsonProperty("t")]
        public string Type { get; set; }
        /// <summary>
        /// Guest First Name.
        /// </summary>
        [JsonProperty("fn")]
        public string FirstName { get; set; }
        /// <summary>
        /// Guest Last Name.
        /// </summary>
        [JsonProperty("ln")]
        public string LastName { get; set; }
        /// <summary>
        /// Guest Display Name.
        /// </summary>
        [JsonProperty("n")]
        public string DisplayName { get; set; }
        /// <summary>
        /// Guest Ticket Level.
        /// </summary>
        [JsonProperty("tk")]
        public string TicketName { get; set; }
        /// <summary>
        /// Guest Check-in QR Code.
        /// </summary>
        [JsonProperty("q")]
        public string GuestQR { get; set; }
        /// <summary>
        /// Guest Payment Paid?
        /// </summary>
        [JsonProperty("p")]
        public bool IsPaid { get; set; }
        /// <summary>
        /// Guest Checked-in?
        /// </summary>
        [JsonProperty("c")]
        public bool? CheckinStatus { get; set; }
        /// <summary>
        /// Guest Seating Assignments.
        /// </summary>
        [JsonProperty("se")]
        public List<MobileSeatAssignmentJSON> Seating { get; set; }
    }
}
