using UnityEngine;

/// <summary>
/// A canvas object: painted at the easel, then finalized (scored and priced) when hung.
/// </summary>
public class Painting : MonoBehaviour
{
    public Texture2D     texture;   // The canvas being painted
    public Texture2D     source;    // The finished picture
    public PaintingScore score;

    private static int   paintingsMade;

    public static Painting Create(Mesh mesh)
    {
        GameObject obj = new GameObject("Painting");
        obj.AddComponent<MeshFilter>().sharedMesh = mesh;
        obj.AddComponent<MeshRenderer>();
        return obj.AddComponent<Painting>();
    }

    /// <summary>
    /// Keeps the copy as the finished picture, scores it and prices it at its worth.
    /// </summary>
    public void Finalize(StrokeRecorder strokes, Color[] colorsUsed, Texture2D copy)
    {
        source = copy;
        score = CanvasEvaluator.GenerateEvaluation(this, copy, strokes, colorsUsed).evaluationScore;

        // A blank canvas is worth 2, a busy, original and colourful one some 50 to 60.
        float worth = 2f
            + 30f * score.originality
            + 20f * score.colorComplexity
            + 8f * score.brushLength
            + 5f * score.brushTime
            + 0.5f * Mathf.Min(score.brushStrokes, 20);
        score.truePrice = Mathf.RoundToInt(worth);
        score.price = score.truePrice;
        score.name = "Untitled #" + (++paintingsMade);
    }
}
