/*
 * Scores a finished painting. GenerateEvaluation builds a colour histogram and a colour-complexity
 * evaluator from the source texture, stores the stroke record and the colours used, then runs
 * Evaluate once to fill evaluationScore. Originality comes from comparing the histogram with every
 * .hist file in the user and default save folders. Colour complexity comes from the colours used,
 * and the brush figures come from the stroke statistics. ClearHistograms removes the user's saved
 * histograms, and WriteHistogramToDisk dumps a histogram as text.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public class CanvasEvaluator
{
    private HistogramEvaluator histogram;
    private ColorComplexityEvaluator colorComplexity;
    private StrokeRecorder strokeRecord;

    private PaintingScore preEvalScore;
    private PaintingScore evalScore;
    private Color[] colorsUsed;
    private Texture2D sourceTex;

    public PaintingScore evaluationScore { get { return evalScore; } }

    public static CanvasEvaluator  GenerateEvaluation(Painting painting, Texture2D source, StrokeRecorder strokeRecord, Color[] colorsUsed)
    {
        CanvasEvaluator result = new CanvasEvaluator();

        Debug.Log(painting.texture);
        result.histogram = HistogramEvaluator.Create(source);
        result.sourceTex = source;
        result.colorComplexity = ColorComplexityEvaluator.Create(source);
        result.strokeRecord = strokeRecord;
        result.colorsUsed = colorsUsed;
        result.Evaluate();

        return result;
    }

    void Evaluate()
    {
        // Gather all histograms from the save paths
        string[] files = Directory.GetFiles(HistogramEvaluator.histSavePath, "*.hist");
        files = files.Concat(Directory.GetFiles(HistogramEvaluator.defaultHistSavePath, "*.hist")).ToArray();

        // compare against every stored histogram
        float histEval = 1;
        foreach (string file in files)
        {
            HistogramEvaluator other = HistogramEvaluator.Create(file);
            if (!histogram.Equals(other))
            {
                // The nearest stored picture decides the score.
                histEval = Mathf.Min(histEval, histogram.EvaluateSameness(other));
            }
        }

        // calculate the color complexity
        float colorComplEval = colorComplexity.CalculateColorComplexity(colorsUsed);

        // Median stroke length scales so 1000 maps to 1 (500 gives 0.5) and median time so 4 maps
        // to 1, both clamped to [0, 1]; the stroke count is kept as is. Colour complexity c maps
        // through 2 - 2c^c + c^3: c = 0 gives 0 because Mathf.Pow(0, 0) is 1, c = 0.5 gives about
        // 2 - 1.414 + 0.125 = 0.711, and c = 1 gives 1.
        StrokeRecorder.StrokeResults strokeResults = strokeRecord.CalculateResults();

        // create an array to save the result key values
        evalScore = new PaintingScore
        {
            brushLength = Mathf.Clamp01((strokeResults.medianLength - 0f) / 1000f),
            brushTime = Mathf.Clamp01((strokeResults.medianTime - 0f) / 4f),
            brushStrokes = ((strokeResults.nStrokes - 0) / 1),
            originality = histEval,
            colorComplexity = (2 - 2f*Mathf.Pow(colorComplEval,colorComplEval) + colorComplEval*colorComplEval*colorComplEval) // normalization to range [0, 1]
        };
    }

    /// <summary>
    /// Clear all histograms on the device
    /// </summary>
    public static void ClearHistograms()
    {
        // Only the user save folder is cleared and the default folder is left alone; any exception
        // is caught and ignored.
        try
        {
            if (Directory.Exists(HistogramEvaluator.histSavePath))
            {
                string[] files = Directory.GetFiles(HistogramEvaluator.histSavePath, "*.hist");
                foreach (string file in files)
                {
                    File.Delete(file);
                }
            }
        }
        catch (Exception)
        {
        }
    }

    public void WriteHistogramToDisk(HistogramEvaluator histogram)
    {
        string result = string.Empty;

        // Walks all 256 bins and writes one line for each bin whose three channel counts sum to a
        // nonzero value; the output file is overwritten on each call.
        for (int i = 0; i < 256; ++i)
        {
            if (histogram.r[i] + histogram.g[i] + histogram.b[i] == 0)
                continue;

            result += "Channel " + i + " (" + histogram.r[i] + ", " + histogram.g[i] + ", " + histogram.b[i] + ")\n";
        }

        File.WriteAllText(Application.persistentDataPath + "/output.txt", result);
    }
}
