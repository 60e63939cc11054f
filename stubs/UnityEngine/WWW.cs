// Stand-in for UnityEngine (outside code): WWW's URL escaping.
using System.Net;

namespace UnityEngine
{
    public class WWW
    {
        /// <summary>Form-style escaping: spaces become "+", other reserved characters %XX.</summary>
        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }
    }
}
