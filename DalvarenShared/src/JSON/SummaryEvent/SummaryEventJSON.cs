/*
 * An event summary for display. SummaryEventJSON holds the event's details with its services,
 * locations, labels and a time zone. Each SummaryEventServiceJSON carries one service's send, open
 * and RSVP counts, its rates, membership flags and chart slices as ChartPieDataJSON.
 * TimezoneJSON's name-taking constructor looks up the system time zone and stores its current UTC
 * offset hours as a signed string.
 */
using System;
using System.Collections.Generic;

namespace Dalvaren.Shared.JSON.SummaryEvent
{
    public class ChartPieDataJSON
    {
        /// <summary>
        /// The lowercase names make default serialization emit value, color and label exactly as
        /// written.
        /// </summary>
        public decimal value { get; set; }

        public string color { get; set; }

        public string label { get; set; }
    }

    public class SummaryEventJSON
    {
        public int AccountID { get; set; }

        public int EventID { get; set; }

        public string Name { get; set; }

        public bool IsActive { get; set; }

        public string LongDateString { get; set; }

        /// <summary>
        /// True only when LongDateString has text, so a null or empty string reads as an event
        /// without a date.
        /// </summary>
        public bool HasDate { get { return !String.IsNullOrEmpty(this.LongDateString); } }

        public string EmailFromName { get; set; }

        public string EmailAddress { get; set; }

        public int SelectedServiceID { get; set; }

        public int DesignServiceID { get; set; }

        public string HostImageURL { get; set; }

        public int EventTypeID { get; set; }

        public string EventClass { get; set; }

        public string EventLabel { get; set; }

        public List<SummaryEventServiceJSON> Services { get; set; }

        public List<CardLocationJSON> Locations { get; set; }

        public List<LabelJSON> Labels { get; set; }

        public TimezoneJSON TimeZone { get; set; }
    }

    public class SummaryEventServiceJSON
    {
        public int CardID { get; set; }

        public int EventID { get; set; }

        public int ServiceID { get; set; }

        public string ServiceName { get; set; }

        public bool IsTrial { get; set; }

        public int CntNotSent { get; set; }

        public int CntSent { get; set; }

        public int CntSentMax { get; set; }

        public int CntOpened { get; set; }

        public int CntUnOpened { get; set; }

        public int CntRegistered { get; set; }

        public int CntResponded { get; set; }

        public int CntFailed { get; set; }

        public int CntRSVPYes { get; set; }

        public int CntRSVPNo { get; set; }

        public int CntUnSub { get; set; }

        public int CntEventTotal { get; set; }

        public int CntRSVPPending { get; set; }

        public int CntSurveySubmitted { get; set; }

        public int TrialRemaining { get; set; }

        /// <summary>
        /// OpenRate and RSVPRate are stored values and are not computed here from the counts above.
        /// </summary>
        public int OpenRate { get; set; }

        public int RSVPRate { get; set; }

        public int GuestLimit { get; set; }

        public int EnvelopeTextModeFront{ get; set; }

        public string CardImageURL { get; set; }

        public string EnvelopeImageURL { get; set; }

        public bool IsExpiringSoonMember { get; set; }

        public bool IsExpiredMember { get; set; }
    
        public bool ShowEnvelope { get; set; }


        public DateTime? MembershipExpiration { get; set; }

        public bool HighResolutionAvailable { get; set; }

        public string DesignName { get; set; }

        public string DesignerName { get; set; }

        public List<ChartPieDataJSON> StatusChartData { get; set; }

        public List<ChartPieDataJSON> RSVPChartData { get; set; }

        public bool TwoSided { get; set; }

        public string CardImageBackURL { get; set; }

        public int? DesignTagID { get; set; }
    }

    public class TimezoneJSON
    {
        public string TimeZoneName { get; set; }

        public string TimeZoneOffset { get; set; }

        /// <summary>
        /// This parameterless constructor lets a serializer create the object without a time zone
        /// lookup.
        /// </summary>
        public TimezoneJSON() { }

        public TimezoneJSON(string timeZoneName)
        {
            this.TimeZoneName = timeZoneName;
            // FindSystemTimeZoneById throws for an ID the system does not know, so a bad name
            // fails construction. The offset is taken for the current moment, so it reflects
            // whichever daylight saving rule is in effect now.
            var offset = TimeZoneInfo.FindSystemTimeZoneById(timeZoneName).GetUtcOffset(DateTime.UtcNow);
            // Only whole hours are kept. +5:30 gives "5", and -3:30 gives "-3" because Hours
            // carries the sign. Minutes are dropped, so -0:30 gives "0".
            TimeZoneOffset = $"{offset.Hours}";
            // Negative hours already start with "-". Zero and positive values get "+" prepended,
            // so "5" becomes "+5" and "0" becomes "+0".
            if (!TimeZoneOffset.StartsWith("-"))
            {
                TimeZoneOffset = "+" + TimeZoneOffset;
            }
        }
    }
}
