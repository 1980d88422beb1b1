/*
 * Exposes an ad identifier and a campaign identifier as strings.
 */
namespace Dalvaren.AppCommon.Model
{
    public interface IAdData
    {
        string GetAdID();
        string GetCampaignID();
    }
}
