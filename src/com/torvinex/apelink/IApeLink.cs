/*
 * Contract for the global link: registering modules and gathering the views of every module.
 */
using System.Collections.Generic;

namespace com.torvinex.apelink
{
    public interface IApeLink
    {
        void RegisterModule(IApeLinkModule module);
        IEnumerable<ApeLinkViewDescriptor> GetViews();
    }
}
