/*
 * Serializable record pairing a renderer with a lightmap index and Vector4 UV values; they default
 * to null, 0 and zero.
 */
using UnityEngine;

namespace Quarivio
{

    [System.Serializable]
    public class LightmapCoordinates
    {
        public Renderer renderer;
        public int index;
        public Vector4 UVs;

        public LightmapCoordinates()
        {
            index = 0;
            renderer = null;
            UVs = new Vector4();
        }
    }
}
