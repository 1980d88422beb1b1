using Dalvaren.Shared;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Dalvaren.Shared.JSON
{
    /// <summary>
    /// The JsonProperty names are the wire format, so a C# property can be renamed but the quoted
    /// names must not change. The nullable members serialize as null when unset, while the plain
    /// int members serialize as 0, so 0 cannot be told apart from "not set". OpenRate and
    /// ResponseRate are ints and carry no fractional part.
    /// </summary>
    public class AccountEventJSON : BaseJSON
    {
        /// <summary> c field </summary>
        [JsonProperty("c")]
        public int? CardID { get; set; }

        /// <summary>
        /// cd field. This is a non-nullable DateTime, so an unset value serializes as
        /// DateTime.MinValue rather than null.
        /// </summary>
        [JsonProperty("cd")]
        public DateTime CreatedDate { get; set; }

        /// <summary> ed field </summary>
        [JsonProperty("ed")]
        public DateTime? EventDate { get; set; }

        /// <summary> e field </summary>
        [JsonProperty("e")]
        public int EventID { get; set; }

        /// <summary> fc field </summary>
        [JsonProperty("fc")]
        public int FailedCount { get; set; }

        /// <summary> gl field </summary>
        [JsonProperty("gl")]
        public int GuestLimit { get; set; }

        /// <summary> ia field </summary>
        [JsonProperty("ia")]
        public bool IsActive { get; set; }

        /// <summary> it field </summary>
        [JsonProperty("it")]
        public bool IsTrial { get; set; }

        /// <summary> l field </summary>
        [JsonProperty("l")]
        public List<LabelJSON> Labels { get; set; }

        /// <summary> n field </summary>
        [JsonProperty("n")]
        public string Name { get; set; }

        /// <summary> or field </summary>
        [JsonProperty("or")]
        public int OpenRate { get; set; }

        /// <summary> oc field </summary>
        [JsonProperty("oc")]
        public int OpenedCount { get; set; }

        /// <summary> pu field </summary>
        [JsonProperty("pu")]
        public string PreviewUrl { get; set; }

        /// <summary>
        /// rgc field.
        /// </summary>
        [JsonProperty("rgc")]
        public int RegisteredCount { get; set; }

        /// <summary> rsc field </summary>
        [JsonProperty("rsc")]
        public int RespondedCount { get; set; }

        /// <summary> rr field </summary>
        [JsonProperty("rr")]
        public int ResponseRate { get; set; }

        /// <summary> rsvpn field </summary>
        [JsonProperty("rsvpn")]
        public int RSVPNoCount { get; set; }

        /// <summary> rsvpp field </summary>
        [JsonProperty("rsvpp")]
        public int RSVPPendingCount { get; set; }

        /// <summary> rsvpy field </summary>
        [JsonProperty("rsvpy")]
        public int RSVPYesCount { get; set; }

        /// <summary> sc field </summary>
        [JsonProperty("sc")]
        public int SentCount { get; set; }

        /// <summary> sd field </summary>
        [JsonProperty("sd")]
        public DateTime? SentDate { get; set; }

        /// <summary> ss field </summary>
        [JsonProperty("ss")]
        public string SentStatus { get; set; }

        /// <summary> s field </summary>
        [JsonProperty("s")]
        public int? ServiceID { get; set; }

        /// <summary> sn field </summary>
        [JsonProperty("sn")]
        public string ServiceName { get; set; }

        /// <summary> subc field </summary>
        [JsonProperty("subc")]
        public int SurveySubmittedCount { get; set; }

        /// <summary> tp field </summary>
        [JsonProperty("tp")]
        public int? TransferablePaymentID { get; set; }

        /// <summary> uoc field </summary>
        [JsonProperty("uoc")]
        public int UnopenedCount { get; set; }

        /// <summary> usc field </summary>
        [JsonProperty("usc")]
        public int UnsentCount { get; set; }
    }
}
