/*
 * Encrypt and Decrypt are inverses. Encrypt emits base64 whose first 16 decoded bytes are the IV,
 * and Decrypt takes those bytes back off before decoding the rest with the same derived key.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace DALTATO.Encryption
{
    // AES with a key kept as a constant, the IV stored in front of the cipher text
    public static class Encryption
    {
        private const string Key = "DALTATO-Encryption-Key-2024-HRMS";

        /// <summary>
        /// Hashing the constant with SHA-256 gives exactly 32 bytes, an AES-256 key; the hash is
        /// recomputed on every access.
        /// </summary>
        private static byte[] KeyBytes => SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(Key));

        public static string Encrypt(string plainText)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = KeyBytes;
                // A fresh random IV for each call makes two encryptions of the same text differ.
                aes.GenerateIV();
                using (var stream = new MemoryStream())
                {
                    stream.Write(aes.IV, 0, aes.IV.Length);
                    // The CryptoStream must be disposed before ToArray so that its final padded
                    // block is written.
                    using (var crypto = new CryptoStream(stream, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        var bytes = Encoding.UTF8.GetBytes(plainText);
                        crypto.Write(bytes, 0, bytes.Length);
                    }
                    // Example: 5 bytes of text pad to one 16-byte block; with the 16-byte IV that
                    // makes 32 bytes, or 44 base64 characters.
                    return Convert.ToBase64String(stream.ToArray());
                }
            }
        }

        public static string Decrypt(string cipherText)
        {
            var bytes = Convert.FromBase64String(cipherText);
            using (var aes = Aes.Create())
            {
                aes.Key = KeyBytes;
                // 16 bytes is the AES block and IV size; input shorter than that throws in
                // Array.Copy.
                var iv = new byte[16];
                Array.Copy(bytes, iv, iv.Length);
                aes.IV = iv;
                using (var stream = new MemoryStream(bytes, iv.Length, bytes.Length - iv.Length))
                using (var crypto = new CryptoStream(stream, aes.CreateDecryptor(), CryptoStreamMode.Read))
                using (var reader = new StreamReader(crypto, Encoding.UTF8))
                {
                    // A wrong key or altered bytes usually fail the padding check with a
                    // CryptographicException.
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
