/*
 * A command that returns the names of the available performance-test configurations from the
 * static provider on SAAppPerformanceTester. When no provider has been assigned it replies with an
 * empty list, so the callback is invoked in both cases.
 */
using System;
using System.Collections.Generic;
using com.torvinex.apelink;

namespace com.torvinex.profiler
{
    public class ListTestConfigurationsCommand : ApeLinkCommandNoInput<ICollection<string>>
    {
        public override string GetID()
        {
            return "ListTestConfigurations";
        }
        protected override void Execute (Action<ICollection<string>> callback)
        {
            var provider = SAAppPerformanceTester.ConfigurationProvider;
            if (provider != null)
            {
                callback (provider.GetConfigurations ());
            }
            else
            {
                callback (new List<string>());
            }
        }
    }
}
