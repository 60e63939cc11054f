/*
 * Built-in module that registers ListViewsCommand and adds no views of its own; ApeLink registers
 * it in Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.torvinex.apelink
{
    public class ApeLinkCoreModule : IApeLinkModule
    {
        public void Load(Action<IApeLinkCommand> registerCommand)
        {
            registerCommand(new ListViewsCommand());
        }

        public IEnumerable<ApeLinkViewDescriptor> GetViews()
        {
            return null;
        }
    }
}
