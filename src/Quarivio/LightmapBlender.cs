/*
 * Has no members; its RequireComponent attribute makes Unity attach LightmapMagic alongside it.
 */
using UnityEngine;

namespace Quarivio
{
    [RequireComponent(typeof(LightmapMagic))]
    public class LightmapBlender : MonoBehaviour
    {




    }
}
