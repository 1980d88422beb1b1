/*
 * A flat carrier for one card's settings: envelope parts, stamp, font and text modes, the email
 * subject and message, page colors and header/nav display switches. It holds no logic. Nullable
 * IDs and style flags can tell "not given" apart from 0 or false, and EnvelopeFlapImage nests a
 * further object.
 */
using Dalvaren.Shared.JSON.SummaryEvent;

namespace Dalvaren.Shared.JSON
{
    public class CardJSON : BaseJSON
    {
        public int CardID { get; set; }
        public int StyleID { get; set; }
        public int EventID { get; set; }
        public int ServiceID { get; set; }


        /// <summary>
        /// Null here means no cover, lining or seal ID was given, which is distinct from an ID of
        /// 0.
        /// </summary>
        public int? EnvelopeCoverID { get; set; }
        public int? EnvelopeLiningID { get; set; }
        public int? EnvelopeSealID { get; set; }
        public string EmailSubject { get; set; }
        public string EmailMessage { get; set; }
        public bool ShowEnvelope { get; set; }
        public string Orientation { get; set; }


        public int? EnvelopeStampID { get; set; }
        public string EnvelopeFont { get; set; }
        public string EnvelopeFontColor { get; set; }
        /// <summary>
        /// The nullable bold, italic and underline flags keep three states, so unset is not the
        /// same as false.
        /// </summary>
        public bool? EnvelopeFontStyleBold { get; set; }
        public bool? EnvelopeFontStyleItalic { get; set; }
        public bool? EnvelopeFontStyleUnderline { get; set; }
        public string EnvelopeFontStyleJustify { get; set; }
        /// <summary>
        /// whether or not card and email header/footers have date, event name/location, to coordinator info
        /// </summary>
        public bool ShowEmailHeader { get; set; }
        /// <summary>
        /// whether or not card and email have location information when date/time is set
        /// </summary>
        public bool ShowLocations { get; set; }
        public string EnvelopeLiningColor { get; set; }

        /// <summary>
        /// BackgroundID is nullable, while CustomCSSID below is a plain int and so defaults to 0
        /// when absent.
        /// </summary>
        public int? BackgroundID { get; set; }
        public string BackgroundColor { get; set; }
        public string NavColor { get; set; }
        public string HeaderFontColor { get; set; }
        /// <summary>
        /// Transposed to header/nav so easy to flip the header/nav colors without a whole extra appearance set
        /// </summary>
        public bool InvertNavColor { get; set; }
        public string NavColorLight { get; set; }
        public string NavColorDark { get; set; }
        public bool ShowHeaderDate { get; set; }
        public int CustomCSSID { get; set; }
        public bool ShowHostInfo { get; set; }
        /// <summary>
        /// The front and back text modes are raw int codes. EnvelopeFrontStandard and
        /// EnvelopeBackCustom hold the matching text.
        /// </summary>
        public int EnvelopeTextModeFront { get; set; }
        public bool EnvelopeGuestNameEnabled { get; set; }
        public bool EnvelopeGuestCompanyEnabled { get; set; }
        public bool EnvelopeGuestAddressEnabled { get; set; }
        public bool EnvelopeGuestAndGuestEnabled { get; set; }
        public string EnvelopeFrontStandard { get; set; }
        public int EnvelopeTextModeBack { get; set; }
        public string EnvelopeBackCustom { get; set; }
        public int EnvelopeFontSize { get; set; }
        public string PreviewActivityCode { get; set; }
        public string Status { get; set; }
        public CardEnvelopeFlapImageJSON EnvelopeFlapImage { get; set; }
        public bool IsAnimated { get; set; }
        public bool TwoSided { get; set; }
        /// <summary>
        /// LastModified is carried as a string, not a DateTime, so its format is whatever the
        /// producer writes.
        /// </summary>
        public string LastModified { get; set; }
        public int? EnvelopeBorderID { get; set; }
    }
}
