/*
 * Returns a new random GUID as 36 lowercase characters with hyphens.
 */
using System;

namespace AppCommon.Tools
{
    public class Guid
    {
        public static string get()
        {
            return System.Guid.NewGuid().ToString();
        }
    }
}
