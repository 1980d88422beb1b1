/*
 * Contract for a platform service that returns the device's contacts asynchronously.
 */
using System.Threading.Tasks;
using System.Collections.Generic;

using Dalvaren.Shared.JSON;

namespace Dalvaren.MobileApp.Common
{
    public interface IAddressBook
    {
        Task<List<ContactJSON>> GetContacts();
    }
}
