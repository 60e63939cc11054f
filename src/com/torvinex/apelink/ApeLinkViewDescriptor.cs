/*
 * Describes one view, whose data is a URL or inline JavaScript as dataType says; by default it is
 * the URL views/default.js.
 */
using System;

namespace com.torvinex.apelink
{
    [Serializable]
    public class ApeLinkViewDescriptor
    {
        public string id;
        public string path;
        public string data = "views/default.js";
        public EDataType dataType = EDataType.Url;
        public enum EDataType
        {
            Url,
            Javascript
        }
    }
}
