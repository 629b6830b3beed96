/*
 * Checks a plain value against a stored encrypted one by decrypting it through DALTATO.Encryption
 * and comparing the two texts.
 */
using System;
using DALTATO.Encryption;

namespace Api.Authorization_Net.Security
{
    public static class EncryptionManager
    {
        // true when the stored encrypted value holds the plain text
        public static bool Verify(string encrypted, string plain)
        {
            // Empty stored text or null plain text counts as a mismatch, without decrypting.
            if (string.IsNullOrEmpty(encrypted) || plain == null)
                return false;
            // The comparison is ordinal and case-sensitive; format and cryptographic errors read
            // as a mismatch, and any other exception reaches the caller.
            try
            {
                return Decrypt(encrypted) == plain;
            }
            catch (FormatException)
            {
                return false;
            }
            catch (System.Security.Cryptography.CryptographicException)
            {
                return false;
            }
        }

        public static string Decrypt(string encrypted)
        {
            return Encryption.Decrypt(encrypted);
        }
    }
}
