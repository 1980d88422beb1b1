/*
 * Pairs an ad ID with a campaign ID. HasAdData is true when either one holds non-whitespace text;
 * for example, AdID "" with CampaignID "c1" gives true.
 */
namespace Dalvaren.Shared.JSON
{
    public class AdDataJSON : BaseJSON
    {
        public string AdID, CampaignID;

        public AdDataJSON(
            string adID,
            string campaignID)
        {
            AdID        = adID;
            CampaignID  = campaignID;
        }

        public bool HasAdData()
        {
            if (!string.IsNullOrWhiteSpace(AdID) || !string.IsNullOrWhiteSpace(CampaignID))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
