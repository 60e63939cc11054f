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
    }
}
