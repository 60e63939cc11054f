/*
 * Sends structured messages to Unity's profiler. A Type/Payload pair is serialized to JSON with
 * JsonFx, and the JSON text becomes the name of a profiler sample.
 */
using System;

namespace com.torvinex.profiler
{
    [Serializable]
    public class ProfilerMessage {  
        public String Type;
        public Object Payload;
    }
}

namespace com.torvinex.profiler
{
    using JsonFx.Json;
    using System;
    using UnityEngine;

    public static class ProfilerMessageDispatcher 
    {   
        public static void Dispatch (String type, System.Object data = null)
        {
            Profiler.BeginSample (
                JsonWriter.Serialize(
                    new ProfilerMessage {
                        Type = type,
                        Payload = data
                    }
                ));
            // Ending the sample at once leaves a zero-length sample whose only content is its
            // name.
            Profiler.EndSample();
        }
    }
}
