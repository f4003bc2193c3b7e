using System;

namespace MediaManager.Utils
{
    /// <summary>
    /// Helpers for web addresses taken from feeds.
    /// </summary>
    public static class UrlTools
    {
        /// <summary>
        /// Mends the slips feeds make in addresses: surrounding blanks, backslashes for slashes,
        /// unescaped spaces and a missing "http://". An address with none of these comes back
        /// unchanged, so a second call changes nothing.
        /// </summary>
        public static string UrlFix(string url)
        {
            if (url == null)
            {
                return null;
            }
            string fixedUrl = url.Trim().Replace('\\', '/').Replace(" ", "%20");
            if (fixedUrl.Length > 0 && fixedUrl.IndexOf("://", StringComparison.Ordinal) < 0)
            {
                fixedUrl = Uri.UriSchemeHttp + Uri.SchemeDelimiter + fixedUrl.TrimStart('/');
            }
            return fixedUrl;
        }
    }
}
