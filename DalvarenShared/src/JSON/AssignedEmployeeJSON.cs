/*
 * Holds an employee's contact and display details as public fields, serialized through the
 * BaseJSON helpers.
 */
using Dalvaren.Shared;

namespace Dalvaren.Shared.JSON
{
    public class AssignedEmployeeJSON : BaseJSON
    {
        public string Email;
        public string FirstName;
        public string FullName;
        public string ImageURL;
        public string Phone;
        public string Quote;
    }
}
