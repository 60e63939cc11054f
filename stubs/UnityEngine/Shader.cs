// Stand-in for UnityEngine (outside code): a shader (engine content: a blank placeholder named
// after it).
namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }

        /// <summary>The stand-in draws nothing, so there is nothing to compile ahead.</summary>
        public static void WarmupAllShaders()
        {
        }
    }
}
