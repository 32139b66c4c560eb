/// <summary>
/// The measures of a finished painting and its prices; customers' Lua scripts read it.
/// </summary>
public class PaintingScore
{
    public string name;
    public int    price;            // Asking price, set by the player
    public int    truePrice;        // Worth, from the measures

    public float  brushLength;      // Median stroke length, 0..1
    public float  brushTime;        // Median stroke time, 0..1
    public int    brushStrokes;     // Number of strokes
    public float  originality;      // 0 = a copy of a stored picture, 1 = nothing alike
    public float  colorComplexity;  // 0..1, how much of the palette is used
}
