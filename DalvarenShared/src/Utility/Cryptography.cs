/*
 * Converts strings to and from Base64 ciphertext using DES with a fixed IV and a key read from the
 * environment on every access. Encrypt and Decrypt interoperate only when both sides see the same
 * key. Each call builds its own provider and streams, so calls share no mutable state. Any failure
 * yields null instead of an exception.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Dalvaren.Shared.Utility
{
    public static class Cryptography
    {
        /// <summary>
        /// Because the IV is fixed, encrypting the same text under the same key always produces the
        /// same Base64 output.
        /// </summary>
        private static readonly byte[] _CRYPTO_IV = { 0x12, 0x34, 0x56, 0x78, 0x90, 0xab, 0xcd, 0xef };
        /// <summary>
        /// The environment variable DALVAREN_EXPORT_KEY (8 characters), when set, replaces the built-in
        /// key; the app that creates keys and the service that parses them must share it.
        /// </summary>
        private static byte[] _CRYPTO_KEY => Encoding.UTF8.GetBytes(Environment.GetEnvironmentVariable("DALVAREN_EXPORT_KEY") ?? @"CHANGEME");

        /// <summary>
        /// Reverses Encrypt: it turns the Base64 text into bytes, decrypts them with DES into a
        /// memory buffer, then decodes the result as UTF-8. A null input throws inside the try
        /// block and so also returns null.
        /// </summary>
        public static string Decrypt(string toDecrypt)
        {
            string resultData = null;
            try
            {
                using (var desProvider = new DESCryptoServiceProvider())
                {
                    using (var memoryStream = new MemoryStream())
                    {
                        // DES needs exactly 8 key bytes, so a key whose UTF-8 form has any other
                        // length makes CreateDecryptor throw, and the method returns null.
                        using (var cryptoStream = new CryptoStream(memoryStream, desProvider.CreateDecryptor(_CRYPTO_KEY, _CRYPTO_IV), CryptoStreamMode.Write))
                        {
                            // Spaces are turned back into '+' first, so Base64 whose plus signs
                            // became spaces through URL query decoding still parses; for example,
                            // "ab cd" is read as "ab+cd".
                            byte[] data = Convert.FromBase64String(toDecrypt.Replace(' ', '+'));

                            cryptoStream.Write(data, 0, data.Length);
                            // FlushFinalBlock removes the padding from the last block; a wrong key
                            // or damaged ciphertext usually fails here with a
                            // CryptographicException.
                            cryptoStream.FlushFinalBlock();

                            // The buffer is read after the final block is flushed and before
                            // disposal closes the streams.
                            resultData = Encoding.UTF8.GetString(memoryStream.ToArray());
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Text that does not decrypt gives null, never the error message as plaintext.
                resultData = null;
            }
            return resultData;
        }

        /// <summary>
        /// Encodes the text as UTF-8, encrypts it into a memory buffer and returns the bytes as
        /// Base64. A null argument makes GetBytes throw, which gives null.
        /// </summary>
        public static string Encrypt(string toEncrypt)
        {
            string resultData = null;

            try
            {
                using (var desProvider = new DESCryptoServiceProvider())
                {
                    using (var memoryStream = new MemoryStream())
                    {
                        using (var cryptoStream = new CryptoStream(memoryStream, desProvider.CreateEncryptor(_CRYPTO_KEY, _CRYPTO_IV), CryptoStreamMode.Write))
                        {
                            var data = Encoding.UTF8.GetBytes(toEncrypt);

                            cryptoStream.Write(data, 0, data.Length);
                            // Without FlushFinalBlock, the padded last block would not reach the
                            // buffer and the Base64 output would be cut short.
                            cryptoStream.FlushFinalBlock();

                            resultData = Convert.ToBase64String(memoryStream.ToArray());
                        }
                    }
                }
            }
            catch (Exception)
            {
                // A failed encryption gives null, never the error message as ciphertext.
                resultData = null;
            }

            return resultData;
        }
    }
}
