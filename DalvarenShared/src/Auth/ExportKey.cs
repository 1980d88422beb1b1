using Dalvaren.Shared.Utility;
using System;

namespace Dalvaren.Shared.Auth
{
    /// <summary>
    /// Key text is "ticks;accountID" before encryption; Parse relies on that exact layout.
    /// </summary>
    public static class ExportKey
    {
        /// <summary>
        /// Create an encrypted, time-stamped key for the client to authenticate exports with
        /// </summary>
        public static string Create(int accountID)
        {
            // UTC ticks are used so Parse can compare against DateTime.UtcNow.
            long ticks = DateTime.UtcNow.Ticks;
            string key = $"{ticks};{accountID}";
            return Cryptography.Encrypt(key);
        }

        /// <summary>
        /// Data is set only on success; on failure Message is "Invalid Token" or "Token Expired".
        /// </summary>
        public static DataReturn<int> Parse(string key)
        {
            var result = new DataReturn<int>();
            var decrypted = Cryptography.Decrypt(key);
            // An account ID containing ';' would give more than two parts and be rejected; a key
            // that does not decrypt (null) gives one part.
            var parts = (decrypted ?? string.Empty).Split(new char[] { ';' });

            if (parts.Length != 2)
            {
                result.Success = false;
                result.Message = "Invalid Token";
            }
            else
            {
                DateTime keyTime;
                if (long.TryParse(parts[0], out var ticks))
                {
                    // The parsed ticks give an Unspecified-kind date; the comparison still works
                    // because both sides count from UTC.
                    keyTime = new DateTime(ticks);
                }
                else
                {
                    keyTime = DateTime.MinValue; //this will likely be invalid if time doesn't parse up
                }

                // Keys are valid for 15 minutes from creation; a key stamped at 10:00 expires
                // after 10:15 UTC.
                if (keyTime.AddMinutes(15) < DateTime.UtcNow)
                {
                    result.Success = false;
                    result.Message = "Token Expired";
                }
                else
                {
                    // The account ID is read only after the time check, so an expired key reports
                    // expiry first.
                    if (int.TryParse(parts[1], out var accountID))
                    {
                        result.Success = true;
                        result.Message = string.Empty;
                        result.Data = accountID;
                    }
                    else
                    {
                        result.Success = false;
                        result.Message = "Invalid Token";
                    }
                }
            }
            return result;
        }
    }
}
