// Rules of a painting's score: stroke medians, histograms, originality, colour complexity.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ScoringTests
{
    // A size x size picture whose pixels cycle through the given colours.
    static Texture2D Tex(int size, params Color[] colors)
    {
        var t = new Texture2D(size, size);
        // Each pixel index i takes colors[i % colors.Length], so the colours repeat in order: with
        // 64 pixels and two colours, each covers 32 pixels. At least one colour is needed.
        t.SetPixels(Enumerable.Range(0, size * size).Select(i => colors[i % colors.Length]).ToArray());
        t.Apply();
        return t;
    }

    // One stroke through the given x positions, lasting the given number of frames.
    static void Draw(StrokeRecorder rec, int frames, params float[] xs)
    {
        // All positions go into one stroke before any frame passes. The frames then give the
        // stroke its duration, and DumpStroke closes it as a finished stroke.
        foreach (float x in xs) rec.UpdateStroke(new Vector3(x, 0, 0));
        for (int i = 0; i < frames; i++) Engine.Frame();
        rec.DumpStroke();
    }

    [Fact]
    public void StrokeMediansOfOddAndEvenCountsAndShortMovesAddingUp()
    {
        Support.Fresh();
        var rec = new StrokeRecorder();
        Draw(rec, 2, 0, 5, 10, 15, 20, 25, 28);    // 5-unit moves count once 12 apart: 15 + 13
        Draw(rec, 6, 0, 40);
        Draw(rec, 4, 0, 11);                       // never 12 apart: length 0
        var r = rec.CalculateResults();
        Assert.Equal(3, r.nStrokes);
        // Lengths 28, 40 and 0 sort to 0, 28, 40, so the middle one is 28. Durations of 2, 6 and 4
        // frames give a median of 4, which the test expects as 4/30 of a second.
        Assert.Equal(28f, r.medianLength, 3);
        Assert.Equal(4 / 30f, r.medianTime, 3);
        Draw(rec, 8, 0, 100);
        r = rec.CalculateResults();
        Assert.Equal(4, r.nStrokes);
        // The lengths are now 0, 28, 40 and 100, so the median is (28 + 40) / 2 = 34. The frames
        // 2, 4, 6 and 8 give (4 + 6) / 2 = 5, or 5/30.
        Assert.Equal(34f, r.medianLength, 3);           // an even count averages its two middle strokes
        Assert.Equal(5 / 30f, r.medianTime, 3);
    }

    [Fact]
    public void StrokeClearDropsEverythingIncludingTheStrokeInProgress()
    {
        Support.Fresh();
        // A required distance of 1 lets the whole 20-unit move below count as length.
        var rec = new StrokeRecorder { RequiredDistance = 1f };
        Draw(rec, 1, 0, 30);
        // Leaves a stroke open at 0 so Clear is tested on unfinished input too.
        rec.UpdateStroke(Vector3.zero);
        rec.Clear();
        var r = rec.CalculateResults();
        Assert.Equal(0, r.nStrokes);
        Assert.Equal(0f, r.medianLength);
        rec.UpdateStroke(new Vector3(50, 0, 0));
        rec.UpdateStroke(new Vector3(70, 0, 0));
        rec.DumpStroke();
        r = rec.CalculateResults();
        Assert.Equal(1, r.nStrokes);
        // The length is 20, not 70, so the point at 0 from before Clear did not join this stroke.
        Assert.Equal(20f, r.medianLength, 3);
    }

    [Fact]
    public void HistogramSamenessAndFileRoundTrip()
    {
        Support.Fresh();
        var red = HistogramEvaluator.Create(Tex(8, Color.red));
        // The same colour at a different size gives 0, so sameness does not depend on the pixel
        // count.
        Assert.Equal(0f, HistogramEvaluator.Create(Tex(16, Color.red)).EvaluateSameness(red), 4);
        Assert.Equal(1f, HistogramEvaluator.Create(Tex(8, Color.black)).EvaluateSameness(HistogramEvaluator.Create(Tex(8, Color.white))), 4);
        Assert.InRange(red.EvaluateSameness(HistogramEvaluator.Create(Tex(8, Color.red, Color.black))), 0.1f, 0.9f);
        var stored = Directory.GetFiles(HistogramEvaluator.histSavePath, "*.hist").Select(HistogramEvaluator.Create).ToList();
        // Each of the five Create calls above from a texture left one .hist file in histSavePath.
        Assert.Equal(5, stored.Count);
        // Exactly one match: Equals tells the 8-pixel red apart from the 16-pixel red, though
        // their sameness is 0.
        var back = Assert.Single(stored, h => h.Equals(red));
        Assert.Equal(0f, red.EvaluateSameness(back));
    }

    [Fact]
    public void OriginalityIsTheNearestStoredPictureOtherThanItself()
    {
        Support.Fresh();
        var far = HistogramEvaluator.Create(Tex(8, Color.blue));
        var near = HistogramEvaluator.Create(Tex(8, Color.red, Color.red, Color.red, Color.green));
        Texture2D pic = Tex(8, Color.red);
        var painting = new GameObject("p").AddComponent<Painting>();
        var score = CanvasEvaluator.GenerateEvaluation(painting, pic, new StrokeRecorder(), new[] { Color.red, Color.green }).evaluationScore;
        // Scoring the picture may store its own histogram. That copy would score 0 and is not what
        // originality reports.
        var self = HistogramEvaluator.Create(pic);
        float nearest = self.EvaluateSameness(near);
        // Every other stored picture, the shipped ones (listed last) included, is farther.
        var others = Directory.GetFiles(HistogramEvaluator.defaultHistSavePath, "*.hist").Select(HistogramEvaluator.Create).Append(far);
        // The 0.1 margin makes near the clear minimum, so the assertion below can only pass by
        // picking it.
        Assert.All(others, h => Assert.True(self.EvaluateSameness(h) > nearest + 0.1f));
        Assert.Equal(nearest, score.originality, 4);
    }

    [Fact]
    public void ColorComplexityIsTheShareOfThePaletteReallyUsed()
    {
        Support.Fresh();
        var palette = new[] { Color.red, Color.green, Color.blue, Color.black };
        // White is not in the palette, so no palette colour counts as used.
        Assert.Equal(0f, ColorComplexityEvaluator.Create(Tex(8, Color.white)).CalculateColorComplexity(palette));
        float some = ColorComplexityEvaluator.Create(Tex(8, Color.red, Color.white)).CalculateColorComplexity(palette);
        Assert.InRange(some, 0.01f, 0.99f);
        // All four palette colours appear on the picture, so the full share is used.
        Assert.Equal(1f, ColorComplexityEvaluator.Create(Tex(8, palette)).CalculateColorComplexity(palette));
    }

    [Fact]
    public void LuaVerdictRejectsPoorOrOverpricedPicturesAndBuysGoodOnesAtTheirWorth()
    {
        Support.Fresh();
        var persona = new GameObject("Customer").AddComponent<AICustomerPersona>();
        Engine.Frame();   // Start loads the script
        Painting painting = Painting.Create(new Mesh());
        painting.Finalize(new StrokeRecorder(), new[] { Color.red }, Tex(256, Color.white));   // the easel's blank canvas
        var spot = new GameObject("Spot").AddComponent<PaintingContainer>();
        spot.PutPainting(painting);
        Assert.Equal(0f, painting.score.originality, 3);   // a blank canvas is like the shipped one
        var poor = persona.EvaluatePainting(spot);
        Assert.False(poor.buying);
        Assert.Contains(poor.dialogue, new[] { "Hmm, not for me.", "My cat paints better.", "Is this even finished?" });

        // Sets the score directly so the verdict depends only on these values. A price equal to
        // truePrice is accepted.
        painting.score = new PaintingScore { originality = 1, colorComplexity = 1, brushLength = 1, brushTime = 1, brushStrokes = 20, truePrice = 50, price = 50 };
        Assert.True(persona.EvaluatePainting(spot).buying);
        // Only the price changes, to ten times truePrice, so the refusal comes from the price and
        // the dialogue is one of the price lines.
        painting.score.price = 500;
        var dear = persona.EvaluatePainting(spot);
        Assert.False(dear.buying);
        Assert.Contains(dear.dialogue, new[] { "Way too expensive!", "At that price? No thanks.", "Nice, but I'm not made of money." });
    }
}
