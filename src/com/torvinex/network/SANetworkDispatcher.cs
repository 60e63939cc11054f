using UnityEngine;

namespace com.torvinex.network
{
    /// <summary>
    /// Kept across scene loads; each frame it hands SANetwork's posted work to the main thread.
    /// </summary>
    public class SANetworkDispatcher : MonoBehaviour
    {
        internal SANetwork Network;

        void Update()
        {
            if (Network != null)
            {
                Network.Pump();
            }
        }
    }
}
