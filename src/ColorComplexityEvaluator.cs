using UnityEngine;

/// <summary>
/// Measures how much of the palette a picture really uses.
/// </summary>
public class ColorComplexityEvaluator
{
    // Squared RGB distance within which a pixel counts as a palette colour.
    private const float matchDistance = 0.02f;
    // Share of the pixels a palette colour must cover to count as used.
    private const float usedShare = 0.005f;

    private Color[] pixels;

    public static ColorComplexityEvaluator Create(Texture2D texture)
    {
        return new ColorComplexityEvaluator { pixels = texture.GetPixels() };
    }

    /// <summary>
    /// Share (0..1) of the palette colours that each cover a noticeable part of the picture.
    /// Pixels near no palette colour (the bare canvas) count for none.
    /// </summary>
    public float CalculateColorComplexity(Color[] palette)
    {
        if (palette == null || palette.Length == 0 || pixels.Length == 0)
            return 0f;

        int[] counts = new int[palette.Length];
        foreach (Color p in pixels)
        {
            int nearest = -1;
            float best = matchDistance;
            for (int i = 0; i < palette.Length; i++)
            {
                float dr = p.r - palette[i].r, dg = p.g - palette[i].g, db = p.b - palette[i].b;
                float d = dr * dr + dg * dg + db * db;
                if (d < best)
                {
                    best = d;
                    nearest = i;
                }
            }
            if (nearest >= 0)
                counts[nearest]++;
        }

        int used = 0;
        foreach (int count in counts)
        {
            if (count >= usedShare * pixels.Length)
                used++;
        }
        return (float)used / palette.Length;
    }
}
