/*
 * Defines the command contract and three base classes that adapt it. One turns the string
 * parameters into a typed INPUT, one takes no input, and one takes neither input nor output and
 * returns the log text captured while it ran. ApeLinkCommandParameter lists INPUT's public fields
 * with a coarse type, and that list is what the inputs endpoint serializes.
 */
using JsonFx.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace com.torvinex.apelink
{
    public interface IApeLinkCommand
    {
        string GetID();
        /// <summary>
        /// onResponse may be called later than Run returns; the web server waits for it.
        /// </summary>
        void Run(IDictionary<string, string> parameters, Action<object> onResponse);
        IEnumerable<ApeLinkCommandParameter> GetParameters();
        ApeLinkCommandDescriptor GetDescriptor();
    }

    /// <summary>
    /// RawOutput defaults to false, so results are JSON-serialized unless a command overrides
    /// GetDescriptor.
    /// </summary>
    [Serializable]
    public struct ApeLinkCommandDescriptor
    {
        public bool RawOutput;
    }

    public abstract class ApeLinkCommand<INPUT, OUTPUT> : IApeLinkCommand
    {
        public abstract string GetID();

        public void Run(IDictionary<string, string> parameters, Action<object> onResponse)
        {
            // The parameters go through JSON and back, so each query key fills the INPUT member of
            // the same name; for example ?count=3 becomes {"count":"3"} before it is read into
            // INPUT.
            var dynamicParameters = JsonReader.Deserialize<INPUT>(JsonWriter.Serialize(parameters));

            Execute(dynamicParameters, (o) =>
            {
                onResponse((object)o);
            });
        }

        protected abstract void Execute(INPUT parameters, Action<OUTPUT> onResponse);

        public virtual ApeLinkCommandDescriptor GetDescriptor()
        {
            return new ApeLinkCommandDescriptor();
        }

        /// <summary>
        /// Built from INPUT's fields each time it is called.
        /// </summary>
        public IEnumerable<ApeLinkCommandParameter> GetParameters()
        {
            return ApeLinkCommandParameter.CreateCollectionFromType<INPUT>();
        }
    }

    public abstract class ApeLinkCommandNoInput<OUTPUT> : IApeLinkCommand
    {
        public abstract string GetID();

        public void Run(IDictionary<string, string> parameters, Action<object> onResponse)
        {
            Execute((o) =>
            {
                onResponse((object)o);
            });
        }

        protected abstract void Execute(Action<OUTPUT> onResponse);

        public virtual ApeLinkCommandDescriptor GetDescriptor()
        {
            return new ApeLinkCommandDescriptor();
        }

        /// <summary>
        /// Null means the command takes no inputs.
        /// </summary>
        public IEnumerable<ApeLinkCommandParameter> GetParameters()
        {
            return null;
        }
    }

    public class ApeLinkCommandParameter
    {
        #region Fields
        public string id;
        public string name;
        public string type;
        public string defaultValue;
        #endregion

        #region Static
        public enum EType
        {
            String, Int, Float
        }

        public static IEnumerable<ApeLinkCommandParameter> CreateCollectionFromType<T>()
        {
            var type = typeof(T);
			// Only public instance fields declared on T itself are listed, so properties and
			// inherited fields are left out.
			var fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			return fields.Select(f => CreateFromType(f.Name, f));
        }

        private static ApeLinkCommandParameter CreateFromType(string id, FieldInfo fieldInfo)
        {
            // Matching is on the short CLR type name: for example System.Int32 gives "Int32" and
            // so Int, System.Single gives Float, and any other type, bool included, falls back to
            // String.
            var t = fieldInfo.FieldType.Name.ToString();
            var e = EType.String;
            switch (t)
            {
                case "Single":
                case "Double":
                case "Float":
                    e = EType.Float;
                    break;
                case "Int32":
                case "Int64":
                case "Long":
                case "Int":
                    e = EType.Int;
                    break;
            }
			
            return new ApeLinkCommandParameter()
            {
                id = id,
                name = id,
                type = e.ToString()
            };
        }
        #endregion
    }

    public abstract class ApeLinkCommandNoInputOutput : IApeLinkCommand
    {
        public abstract string GetID();

        private string capturedConsole = null;

        public void Run(IDictionary<string, string> parameters, Action<object> onResponse)
        {
            // Reset on every run so output from earlier runs does not leak in.
            capturedConsole = "";
            // Subscribing only around Execute means only messages logged synchronously during
            // Execute are captured.
            Application.logMessageReceived += LogHandler;
            Execute();
            Application.logMessageReceived -= LogHandler;
            onResponse.Invoke(capturedConsole);
        }

        protected abstract void Execute();

        public virtual ApeLinkCommandDescriptor GetDescriptor()
        {
            return new ApeLinkCommandDescriptor();
        }

        public IEnumerable<ApeLinkCommandParameter> GetParameters()
        {
            return null;
        }

        private void LogHandler(string logString, string stackTrace, LogType type)
        {
            // Messages are joined with no separator, and stack traces are dropped.
            capturedConsole += logString;
        }
    }
}
