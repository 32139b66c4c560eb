using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The painting surface of the easel panel: paints with the left button held over the canvas image
/// and records the strokes.
/// </summary>
public class CanvasPainter : MonoBehaviour
{
    private const int   canvasSize = 256; // Texture pixels per side

    [SerializeField]
    private RawImage    canvas;           // Falls back to the RawImage on this object

    public Color        color = Color.black;
    public float        brushSize = 5f;   // Radius in canvas (screen) pixels
    public Animator     passparnim;

    private Texture2D   texture;
    private StrokeRecorder recorder = new StrokeRecorder();
    private bool        drawing;
    private Vector2     lastPixel;

    private RawImage Canvas
    {
        get
        {
            if (canvas == null)
                canvas = GetComponent<RawImage>();
            return canvas;
        }
    }

    /// <summary>
    /// Starts a blank canvas, shown on the renderer and the canvas image, as the renderer's painting.
    /// </summary>
    public void NewPainting(MeshRenderer renderer)
    {
        texture = new Texture2D(canvasSize, canvasSize);
        Fill(Color.white);

        renderer.material.mainTexture = texture;
        if (Canvas != null)
            Canvas.texture = texture;
        Painting painting = renderer.GetComponent<Painting>();
        if (painting != null)
            painting.texture = texture;

        recorder.Clear();
        ResetCache();
    }

    public void ForceSetPaintColor(Color newColor)
    {
        color = newColor;
    }

    void Update()
    {
        if (texture == null || Canvas == null || !Canvas.gameObject.activeInHierarchy)
            return;

        RectTransform rectTransform = Canvas.rectTransform;
        Vector2 local;
        bool over = RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, Input.mousePosition, null, out local)
            && rectTransform.rect.Contains(local);

        if (!Input.GetMouseButton(0) || !over)
        {
            // Releasing the button or leaving the canvas ends the stroke.
            if (drawing)
                recorder.DumpStroke();
            drawing = false;
            return;
        }

        Rect rect = rectTransform.rect;
        Vector2 pixel = new Vector2(
            (local.x - rect.x) / rect.width * texture.width,
            (local.y - rect.y) / rect.height * texture.height);
        float radius = brushSize * texture.width / rect.width;

        if (!drawing)
            Stamp(pixel, radius);
        else if (pixel != lastPixel)
            Line(lastPixel, pixel, radius);
        texture.Apply();

        recorder.UpdateStroke(Input.mousePosition);
        drawing = true;
        lastPixel = pixel;
    }

    // Stamps the brush along the segment, half a radius (at most a pixel) apart.
    void Line(Vector2 from, Vector2 to, float radius)
    {
        float step = Mathf.Max(1f, radius * 0.5f);
        int steps = Mathf.CeilToInt(Vector2.Distance(from, to) / step);
        for (int i = 1; i <= steps; i++)
            Stamp(Vector2.Lerp(from, to, (float)i / steps), radius);
    }

    void Stamp(Vector2 center, float radius)
    {
        radius = Mathf.Max(radius, 0.5f);
        int xMin = Mathf.Max(0, Mathf.FloorToInt(center.x - radius));
        int xMax = Mathf.Min(texture.width - 1, Mathf.CeilToInt(center.x + radius));
        int yMin = Mathf.Max(0, Mathf.FloorToInt(center.y - radius));
        int yMax = Mathf.Min(texture.height - 1, Mathf.CeilToInt(center.y + radius));
        for (int y = yMin; y <= yMax; y++)
        {
            for (int x = xMin; x <= xMax; x++)
            {
                // Pixel centres within the radius are painted.
                float dx = x + 0.5f - center.x, dy = y + 0.5f - center.y;
                if (dx * dx + dy * dy <= radius * radius)
                    texture.SetPixel(x, y, color);
            }
        }
    }

    void Fill(Color fill)
    {
        Color[] pixels = new Color[texture.width * texture.height];
        for (int i = 0; i < pixels.Length; i++)
            pixels[i] = fill;
        texture.SetPixels(pixels);
        texture.Apply();
    }

    /// <summary>
    /// Blanks the canvas and drops the recorded strokes.
    /// </summary>
    public void Clear()
    {
        if (texture != null)
            Fill(Color.white);
        recorder.Clear();
        ResetCache();
    }

    /// <summary>
    /// Ends the stroke in progress and forgets the last pointer position.
    /// </summary>
    public void ResetCache()
    {
        if (drawing)
            recorder.DumpStroke();
        drawing = false;
        lastPixel = Vector2.zero;
    }

    /// <summary>
    /// Hands over the strokes recorded so far and starts a new record.
    /// </summary>
    public StrokeRecorder TakeStrokeRecord()
    {
        ResetCache();
        StrokeRecorder taken = recorder;
        recorder = new StrokeRecorder();
        return taken;
    }

    public Texture2D GetCanvasCopy()
    {
        if (texture == null)
            return null;
        Texture2D copy = new Texture2D(texture.width, texture.height);
        copy.SetPixels(texture.GetPixels());
        copy.Apply();
        return copy;
    }
}
