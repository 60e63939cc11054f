/*
 * Does-nothing link used in mocked mode: it ignores modules and its GetViews returns null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.torvinex.apelink
{
    public class ApeLinkMocked : IApeLink
    {
        public void RegisterModule(IApeLinkModule module)
        {
        }

        public IEnumerable<ApeLinkViewDescriptor> GetViews()
        {
            return null;
        }
    }
}
