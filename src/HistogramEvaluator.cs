using System;
using System.IO;
using UnityEngine;

/// <summary>
/// 256-level red, green and blue histograms of a picture, stored as .hist files (one line of 256
/// counts per channel) so later pictures can be compared with earlier ones.
/// </summary>
public class HistogramEvaluator
{
    public int[] r = new int[256];
    public int[] g = new int[256];
    public int[] b = new int[256];

    public static string histSavePath { get { return Application.persistentDataPath + "/Histograms"; } }
    public static string defaultHistSavePath { get { return Application.streamingAssetsPath + "/Histograms"; } }

    /// <summary>
    /// Builds the histograms of the texture and stores them as a new file in histSavePath.
    /// </summary>
    public static HistogramEvaluator Create(Texture2D texture)
    {
        HistogramEvaluator result = new HistogramEvaluator();
        foreach (Color c in texture.GetPixels())
        {
            result.r[Level(c.r)]++;
            result.g[Level(c.g)]++;
            result.b[Level(c.b)]++;
        }

        Directory.CreateDirectory(histSavePath);
        File.WriteAllLines(Path.Combine(histSavePath, Guid.NewGuid().ToString("N") + ".hist"),
            new[] { Line(result.r), Line(result.g), Line(result.b) });
        return result;
    }

    /// <summary>
    /// Reads a stored .hist file back.
    /// </summary>
    public static HistogramEvaluator Create(string file)
    {
        string[] lines = File.ReadAllLines(file);
        HistogramEvaluator result = new HistogramEvaluator();
        result.r = Parse(lines[0]);
        result.g = Parse(lines[1]);
        result.b = Parse(lines[2]);
        return result;
    }

    public bool Equals(HistogramEvaluator other)
    {
        if (other == null)
            return false;
        for (int i = 0; i < 256; i++)
        {
            if (r[i] != other.r[i] || g[i] != other.g[i] || b[i] != other.b[i])
                return false;
        }
        return true;
    }

    /// <summary>
    /// 0 for the same colour distribution, up to 1 for disjoint ones: one minus the overlap of the
    /// normalized histograms, averaged over the three channels.
    /// </summary>
    public float EvaluateSameness(HistogramEvaluator other)
    {
        return (Difference(r, other.r) + Difference(g, other.g) + Difference(b, other.b)) / 3f;
    }

    static float Difference(int[] a, int[] b)
    {
        float totalA = 0, totalB = 0;
        for (int i = 0; i < 256; i++)
        {
            totalA += a[i];
            totalB += b[i];
        }
        if (totalA == 0 || totalB == 0)
            return totalA == totalB ? 0f : 1f;

        float overlap = 0;
        for (int i = 0; i < 256; i++)
            overlap += Mathf.Min(a[i] / totalA, b[i] / totalB);
        return Mathf.Clamp01(1f - overlap);
    }

    static int Level(float channel)
    {
        return Mathf.Clamp(Mathf.RoundToInt(channel * 255f), 0, 255);
    }

    static string Line(int[] bins)
    {
        return string.Join(" ", bins);
    }

    static int[] Parse(string line)
    {
        int[] bins = new int[256];
        string[] parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < 256 && i < parts.Length; i++)
            bins[i] = int.Parse(parts[i]);
        return bins;
    }
}
