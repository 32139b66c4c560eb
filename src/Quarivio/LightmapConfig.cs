/*
 * Serializable description of one lighting setup: the assets, lights, renderers and probes to swap
 * in. The constructor gives most arrays empty defaults. Duplicate builds a new config with its own
 * arrays, and copies each probe coefficient through that coefficient's Duplicate method.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Quarivio
{
    [System.Serializable]
    public class LightmapConfig
    {
        public string name;
        public Material skybox;
        public Texture2D[] farLightmaps;
        public Texture2D[] nearLightmaps;
        public Light[] lightsToPowerOn;
        public Light[] lightsToPowerOff;
        public SH2[] probesCoeff;
        public ReflectionProbe[] reflectionProbes;
        public Cubemap[] reflectionProbesBakedTextures;
        public Renderer[] objectsToDisable;
        public Renderer[] objectsToEnable;
        public LightmapCoordinates[] lightmapCoords;



        /// <summary>
        /// The skybox stays null. These empty arrays let Duplicate's list copies work on a freshly
        /// built config.
        /// </summary>
        public LightmapConfig()
        {
            name = string.Empty;
            farLightmaps = new Texture2D[0];
            nearLightmaps = new Texture2D[0];
            lightsToPowerOn = new Light[0];
            lightsToPowerOff = new Light[0];
            probesCoeff = new SH2[0];
            reflectionProbes = new ReflectionProbe[0];
            reflectionProbesBakedTextures = new Cubemap[0];
            objectsToDisable = new Renderer[0];
            objectsToEnable = new Renderer[0];
        }


        public LightmapConfig Duplicate()
        {
            LightmapConfig config = new LightmapConfig();
            // The suffix keeps the copy's name distinct, e.g. "Day" becomes "Day_copy".
            config.name = name + "_copy";
            config.skybox = skybox;
            // Copying through a List gives the copy arrays of its own, so reassigning entries in
            // one config leaves the other alone. The assets and scene objects they point to are
            // shared.
            config.farLightmaps = new List<Texture2D>(farLightmaps).ToArray();
            config.nearLightmaps = new List<Texture2D>(nearLightmaps).ToArray();
            config.lightsToPowerOn = new List<Light>(lightsToPowerOn).ToArray();
            config.lightsToPowerOff = new List<Light>(lightsToPowerOff).ToArray();
            config.objectsToEnable = new List<Renderer>(objectsToEnable).ToArray();
            config.objectsToDisable = new List<Renderer>(objectsToDisable).ToArray();
            config.reflectionProbes = new List<ReflectionProbe>(reflectionProbes).ToArray();
            config.reflectionProbesBakedTextures = new List<Cubemap>(reflectionProbesBakedTextures).ToArray();
            // lightmapCoords may be null, since the constructor leaves it unset.
            config.lightmapCoords = lightmapCoords == null ? null : new List<LightmapCoordinates>(lightmapCoords).ToArray();


            // Unlike the other arrays, each coefficient entry is duplicated rather than shared.
            config.probesCoeff = new SH2[probesCoeff.Length];
            for (int i = 0; i < probesCoeff.Length; i++)
            {
                config.probesCoeff[i] = probesCoeff[i].Duplicate();
            }

            return config;
        }
    }
}
