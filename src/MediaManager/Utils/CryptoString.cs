/*
 * Both directions build the cipher in CreateAlgorithm, pass the input through a CryptoStream into
 * memory, and read the memory only after that stream is closed.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace MediaManager.Utils
{
    /// <summary>
    /// Encrypts a string under a key string (AES, key and IV derived from the key string) and
    /// gives Base64 text back; Decrypt reverses it.
    /// </summary>
    public static class CryptoString
    {
        private static readonly byte[] Salt = Encoding.UTF8.GetBytes("MediaManager.CryptoString");

        public static string Encrypt(string plainText, string key)
        {
            using (Rijndael alg = CreateAlgorithm(key))
            using (MemoryStream ms = new MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] data = Encoding.UTF8.GetBytes(plainText ?? String.Empty);
                    cs.Write(data, 0, data.Length);
                }
                // The CryptoStream is disposed just above, which writes the final padded block;
                // reading ms before then would lose it.
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        public static string Decrypt(string cipherText, string key)
        {
            // Text that is not valid Base64 throws FormatException here, before any cipher is
            // built.
            byte[] data = Convert.FromBase64String(cipherText);
            using (Rijndael alg = CreateAlgorithm(key))
            using (MemoryStream ms = new MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write))
                {
                    cs.Write(data, 0, data.Length);
                }
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        private static Rijndael CreateAlgorithm(string key)
        {
            // PBKDF2 with a fixed salt and 1000 iterations. One key string always yields the same
            // Key and IV, which is what lets Decrypt undo Encrypt, and equal texts under one key
            // encrypt alike.
            Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(key ?? String.Empty, Salt, 1000);
            Rijndael alg = Rijndael.Create();
            // 32 bytes give a 256-bit key. The IV is the next 16 bytes of the same derived stream,
            // matching the 128-bit block.
            alg.Key = derive.GetBytes(32);
            alg.IV = derive.GetBytes(16);
            return alg;
        }
    }
}
