/*
 * Holds the global IApeLink instance; the real implementation lives on a hidden GameObject that
 * persists across scene loads and hosts the WebService. Each module is registered once per
 * concrete type, and every command it loads becomes two HTTP handlers, "<id>/run" and
 * "<id>/inputs", while the root path redirects to index.html. Instance stays null until one of the
 * Initialise overloads has run.
 */
using com.torvinex.apelink;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.torvinex.apelink
{
    public class ApeLink : MonoBehaviour, IApeLink
    {
        private static IApeLink instance = null;
        public static IApeLink Instance
        {
            get { return instance; }
        }

        private IDictionary<Type, IApeLinkModule> modulesByType = new Dictionary<Type, IApeLinkModule>();
        private IDictionary<string, IApeLinkCommand> commands = new Dictionary<string, IApeLinkCommand>();
        private WebService webService = null;

        private ApeLink()
        {
        }

        /// <summary>
        /// Stores any implementation as the global instance, replacing whatever was there before.
        /// </summary>
        public static IApeLink Initialise(IApeLink implementation)
        {
            instance = implementation;
            return instance;
        }

        /// <summary>
        /// A mocked link does nothing; otherwise AddComponent runs Awake at once, so the web server
        /// and core module are ready before this returns.
        /// </summary>
        public static IApeLink Initialise(bool mocked)
        {
            IApeLink link = null;
            if (mocked == true)
            {
                link = new ApeLinkMocked();
            }
            else
            {
                var linkObject = new GameObject("ApeLink");
                linkObject.hideFlags = HideFlags.HideAndDontSave;
                link = linkObject.AddComponent<ApeLink>();
            }

            return Initialise(link);
        }

        private void Awake()
        {
            DontDestroyOnLoad(this.gameObject);
            webService = this.gameObject.AddComponent<WebService>();
            // Request paths arrive with their slashes trimmed, so "" is the root of the site.
            webService.AddHandler("", (parameters, response) =>
            {
                response(new WebService.RequestHandlerResponse()
                {
                    RedirectUrl = "index.html"
                });
            });
            RegisterModule(new ApeLinkCoreModule());

            Debug.Log("ApeLink online.");
        }

        /// <summary>
        /// A second module of the same concrete type is silently ignored; a new module's Load is
        /// called once, with RegisterCommand as its callback.
        /// </summary>
        public void RegisterModule(IApeLinkModule module)
        {
            var type = module.GetType();
            if (modulesByType.ContainsKey(type) == false)
            {
                modulesByType.Add(type, module);
                module.Load(new Action<IApeLinkCommand>(RegisterCommand));
            }
        }

        private void RegisterCommand(IApeLinkCommand command)
        {
            // Duplicate IDs are ignored and the first command wins; IDs that differ only by case
            // both enter commands, but AddHandler rejects the second one's routes with an error.
            if (commands.ContainsKey(command.GetID()) == false)
            {
                commands.Add(command.GetID(), command);
                webService.AddHandler(command.GetID() + "/run", (parameters, response) => {
                    command.Run(parameters, (r) =>
                    {
                        // A string result is sent unchanged only when the descriptor sets
                        // RawOutput; every other result, strings included, is JSON-serialized.
                        response(new WebService.RequestHandlerResponse()
                        {
                            ResponseData = (r is string && command.GetDescriptor().RawOutput) ? (string)r : JsonFx.Json.JsonWriter.Serialize(r)
                        });
                    });
                });
                webService.AddHandler(command.GetID() + "/inputs", (parameters, response) => {
                    response(new WebService.RequestHandlerResponse()
                    {
                        ResponseData = JsonFx.Json.JsonWriter.Serialize(command.GetParameters())
                    });
                });
            }
        }

        /// <summary>
        /// Concatenates every module's views, skipping modules that return null.
        /// </summary>
        public IEnumerable<ApeLinkViewDescriptor> GetViews()
        {
            var views = new List<ApeLinkViewDescriptor>();
            foreach (var plugin in modulesByType.Values)
            {
                var moduleViews = plugin.GetViews();
                if (moduleViews != null)
                {
                    views.AddRange(moduleViews);
                }
            }

            return views;
        }
    }
}
