/*
 * Hashes text with MD5 over its Encoding.Default bytes and returns 32 lowercase hex digits, so the
 * hash depends on that encoding.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace AppCommon.Security
{
    public class MD5
    {
        public static string GetMd5String(string text)
        {
            MD5CryptoServiceProvider provider = new MD5CryptoServiceProvider();
            return BitConverter.ToString(provider.ComputeHash(Encoding.Default.GetBytes(text))).Replace("-", "").ToLower();
        }
    }
}
