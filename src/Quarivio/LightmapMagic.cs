using UnityEngine;

namespace Quarivio
{
    // The component LightmapBlender requires beside it; nothing calls into it.
    public class LightmapMagic : MonoBehaviour
    {
    }
}
