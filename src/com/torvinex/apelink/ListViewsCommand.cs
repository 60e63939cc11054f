/*
 * Command with the ID ListViews that answers with every registered module's views, read through
 * ApeLink.Instance, so Initialise must have run before it executes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.torvinex.apelink
{
    public class ListViewsCommand : ApeLinkCommandNoInput<IEnumerable<ApeLinkViewDescriptor>>
    {
        public override string GetID()
        {
            return "ListViews";
        }

        protected override void Execute(Action<IEnumerable<ApeLinkViewDescriptor>> onResponse)
        {
            onResponse(ApeLink.Instance.GetViews());
        }
    }
}
