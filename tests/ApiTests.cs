// The public API: interest manager, lightmap configs, Utils, tweakable fields.
using System.Collections;
using System.Reflection;
using Quarivio;
using UnityEngine;
using Xunit;

public class ApiTests
{
    static Transform At(float x, float y, float z)
    {
        var t = new GameObject("p").transform;
        t.position = new Vector3(x, y, z);
        return t;
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 1e-4f, expected + " != " + actual);
    }

    [Fact]
    public void InterestManagerRegistersAndCustomersAddDistancesToTheirSources()
    {
        Support.Fresh();
        var m = AIInterestManager.inst;
        Assert.Equal("AI Interest Manager", m.gameObject.name);
        Assert.Same(m, AIInterestManager.inst);
        var c = new AIInterestCustomer { source = At(0, 0, 0) };
        m.RegisterAdvertiser(new AIInterestAdvertiser { needs = AIInterestNeeds.ART, source = At(1, 0, 0) });
        m.RegisterCustomer(c);
        foreach (string list in new[] { "advertisers", "customers" })
            Assert.Single((ICollection)typeof(AIInterestManager).GetField(list, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m));

        int last = (int)AIInterestNeeds.NUM_NEEDS - 1;
        c.sources[0].Add(At(3, 0, 4));
        c.sources[0].Add(At(0, 0, -2));
        c.sources[last].Add(At(0, 1, 0));
        c.TickInterest();
        Assert.Equal(7f, c.needs[0], 4);
        Assert.Equal(1f, c.needs[last], 4);
        Assert.Equal(0f, c.needs[1]);
        c.source.position = new Vector3(3, 0, 2);
        c.TickInterest();
        Assert.Equal(7f + 2f + 5f, c.needs[0], 4);
    }

    [Fact]
    public void LightmapConfigDuplicateCopiesListsAndCoefficientSets()
    {
        Support.Fresh();
        var light = new GameObject("l").AddComponent<Light>();
        var renderer = new GameObject("r").AddComponent<MeshRenderer>();
        var sh = new SH2();
        sh.coefficients[4] = 2f;
        var cfg = new LightmapConfig
        {
            name = "Night",
            farLightmaps = new[] { new Texture2D(1, 1) },
            nearLightmaps = new[] { new Texture2D(1, 1) },
            lightsToPowerOn = new[] { light },
            lightsToPowerOff = new[] { light },
            objectsToEnable = new Renderer[] { renderer },
            objectsToDisable = new Renderer[] { renderer },
            probesCoeff = new[] { sh },
            reflectionProbes = new[] { light.gameObject.AddComponent<ReflectionProbe>() },
            reflectionProbesBakedTextures = new[] { new Cubemap() },
            lightmapCoords = new[] { new LightmapCoordinates { renderer = renderer, index = 2 } },
        };
        var copy = cfg.Duplicate();
        Assert.Equal("Night_copy", copy.name);
        var lists = new (System.Array, System.Array)[]
        {
            (cfg.farLightmaps, copy.farLightmaps), (cfg.nearLightmaps, copy.nearLightmaps),
            (cfg.lightsToPowerOn, copy.lightsToPowerOn), (cfg.lightsToPowerOff, copy.lightsToPowerOff),
            (cfg.objectsToEnable, copy.objectsToEnable), (cfg.objectsToDisable, copy.objectsToDisable),
            (cfg.reflectionProbes, copy.reflectionProbes), (cfg.reflectionProbesBakedTextures, copy.reflectionProbesBakedTextures),
            (cfg.lightmapCoords, copy.lightmapCoords),
        };
        foreach (var (a, b) in lists)
        {
            Assert.NotSame(a, b);
            Assert.Equal(a, b);
        }
        Assert.NotSame(sh, copy.probesCoeff[0]);
        Assert.Equal(sh.coefficients, copy.probesCoeff[0].coefficients);
        copy.probesCoeff[0].coefficients[4] = 5f;
        Assert.Equal(2f, sh.coefficients[4]);
    }

    [Fact]
    public void VectorHelpersTurnAndReplaceComponents()
    {
        Assert.Equal(Mathf.PI / 2, new Vector2(1, 0).SignedAngle(new Vector2(0, 1)), 4);
        Assert.Equal(-Mathf.PI / 2, new Vector2(1, 0).SignedAngle(new Vector2(0, -2)), 4);
        Assert.Equal(3 * Mathf.PI / 4, new Vector2(2, 0).SignedAngle(new Vector2(-1, 1)), 4);
        Vector2 r = new Vector2(2, 1).Rotate(-Mathf.PI / 2);
        Assert.Equal(1f, r.x, 4);
        Assert.Equal(-2f, r.y, 4);
        Near(new Vector3(9, 2, 3), new Vector3(1, 2, 3).WithX(9));
        Near(new Vector3(1, 9, 3), new Vector3(1, 2, 3).WithY(9));
        Near(new Vector3(1, 2, 9), new Vector3(1, 2, 3).WithZ(9));
    }

    [Fact]
    public void PerspectiveProjectionEntries()
    {
        Matrix4x4 m = Matrix4x4Extension.GetPerspectiveProjection(-1, 3, -2, 2, 1, 9);
        var expected = new float[,] { { 0.5f, 0, 0.5f, 0 }, { 0, 0.5f, 0, 0 }, { 0, 0, -1.25f, -2.25f }, { 0, 0, -1, 0 } };
        for (int i = 0; i < 4; i++)
            for (int j = 0; j < 4; j++)
                Assert.Equal(expected[i, j], m[i, j], 5);
    }

    [Fact]
    public void CameraProjectionAndCornerRayFollowFieldOfViewScreenAndTexelOffset()
    {
        Support.Fresh();
        Screen.width = 1280;
        Screen.height = 720;
        var cam = new GameObject("cam").AddComponent<Camera>();
        cam.fieldOfView = 60f;
        float v = Mathf.Tan(30f * Mathf.Deg2Rad), h = v * 1280f / 720f;
        Matrix4x4 m = cam.GetPerspectiveProjection(1, 1);
        Assert.Equal(1f / h, m[0, 0], 4);
        Assert.Equal(1f / v, m[1, 1], 4);
        Assert.Equal(2f / 1280f, m[0, 2], 5);
        Assert.Equal(2f / 720f, m[1, 2], 5);
        Assert.Equal(-(1000f + 0.3f) / (1000f - 0.3f), m[2, 2], 4);
        Assert.Equal(-2f * 1000f * 0.3f / (1000f - 0.3f), m[2, 3], 4);
        Assert.Equal(-1f, m[3, 2]);
        Assert.Equal(0f, cam.GetPerspectiveProjection()[0, 2]);
        Vector4 ray = cam.GetPerspectiveProjectionCornerRay(2, 1);
        Assert.Equal(h, ray.x, 4);
        Assert.Equal(v, ray.y, 4);
        Assert.Equal(h * 4f / 1280f, ray.z, 5);
        Assert.Equal(v * 2f / 720f, ray.w, 5);
        Camera none = null;
        Assert.Equal(Matrix4x4.identity, none.GetPerspectiveProjection());
        Assert.Equal(Vector4.zero, none.GetPerspectiveProjectionCornerRay());
    }

    [Fact]
    public void TweakableFieldReportsSharing()
    {
        Assert.True(new TweakableField(TweakableField.Options.SHARED).isSharedAmongAllInstances);
        Assert.False(new TweakableField(TweakableField.Options.DEFAULT).isSharedAmongAllInstances);
        Assert.True(new TweakableField(true).isSharedAmongAllInstances);
        Assert.False(new TweakableField(false).isSharedAmongAllInstances);
        var flags = BindingFlags.NonPublic | BindingFlags.Instance;
        Assert.True(typeof(AICustomerController).GetField("excitementFromPainting", flags).GetCustomAttribute<TweakableField>().isSharedAmongAllInstances);
        Assert.False(typeof(AgentSpawner).GetField("minSpawnInterval", flags).GetCustomAttribute<TweakableField>().isSharedAmongAllInstances);
    }
}
