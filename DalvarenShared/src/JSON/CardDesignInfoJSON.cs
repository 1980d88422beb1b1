/*
 * Pairs a design ID with a style ID for BaseJSON serialization.
 */
using Dalvaren.Shared;

namespace Dalvaren.Shared.JSON
{
    public class CardDesignInfoJSON : BaseJSON
    {
        public int DesignID { get; set; }
        public int StyleID { get; set; }
    }
}
