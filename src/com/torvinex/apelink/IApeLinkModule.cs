/*
 * A module receives a callback for registering its commands, and its GetViews may return null.
 */
using System;
using System.Collections.Generic;

namespace com.torvinex.apelink
{
    public interface IApeLinkModule
    {
        void Load(Action<IApeLinkCommand> registerCommand);
        IEnumerable<ApeLinkViewDescriptor> GetViews();
    }
}
