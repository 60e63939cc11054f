/*
 * A remote command that starts the tester through Run and copies the caller's username,
 * environment and configuration onto it, turning off the mail report and the on-screen GUI. If a
 * test is already running, Run returns that instance and these fields are overwritten. It replies
 * true without waiting for the test to finish.
 */
using System;
using com.torvinex.apelink;

namespace com.torvinex.profiler
{
    public class StartPerformanceTestCommand : ApeLinkCommand<StartPerformanceTestCommand.Input, bool>
    {
        [Serializable] 
        public class Input
        {
            public String Username;
            public String Environment;
            public String Configuration;
        }
        public override string GetID()
        {
            return "StartPerformanceTest";
        }
        protected override void Execute(Input input, Action<bool> callback)
        {
            var instance = SAAppPerformanceTester.Run ();
            instance.Username = input.Username;
            instance.Environment = input.Environment;
            instance.Configuration = input.Configuration;
            instance.SendEmailReport = false;
            instance.ShowGUI = false;
            

            callback (true);
        }
    }
}
