/*
 * An employee contact record serialized through Newtonsoft.Json under abbreviated member names.
 * The "ooo" member carries the IsOutOfOffice flag.
 */
using Newtonsoft.Json;

namespace Dalvaren.Shared.JSON
{
    public class EmployeeJSON : BaseJSON
    {
        [JsonProperty("e")]
        public string Email { get; set; }

        [JsonProperty("eid")]
        public int EmployeeID { get; set; }

        [JsonProperty("f")]
        public string FirstName { get; set; }

        [JsonProperty("ooo")]
        public bool IsOutOfOffice { get; set; }

        [JsonProperty("l")]
        public string LastName { get; set; }

        [JsonProperty("p")]
        public string Phone { get; set; }

        [JsonProperty("t")]
        public string Title { get; set; }
    }
}
