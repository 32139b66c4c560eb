/*
 * Runs the easel painting panel for one session at a time. BeginSession stores the agent, the
 * easel and the completion callback, starts a painting if the easel has none, and sets the agent's
 * animator "Painting" flag. The brush controls pass colour and size to the child CanvasPainter.
 * Done runs a coroutine that hides the panel, pans the camera and lets the mouse move the painting
 * until a left click places it on a free PaintingContainer or a right click returns it to the
 * easel. Close reports no placement. Done and Close both read the shared session, so BeginSession
 * must come first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CanvasPainterUI : MonoBehaviour
{
    [SerializeField] RawImage canvas;

    CanvasPainter painter;

    Session session;

    [SerializeField] List<Image> colors;
    Color[] _colors;

    void Initialize()
    {
        painter = GetComponentInChildren<CanvasPainter>();
        // The Image colours become the palette array, which is later handed to painting.Finalize.
        // Indexing [0] needs at least one entry in the list.
        _colors = colors.ConvertAll(x => x.color).ToArray();
        painter.ForceSetPaintColor(_colors[0]);
        // The brush size starts from the value of the first Slider found in the children.
        painter.brushSize = GetComponentInChildren<Slider>().value;
    }

    void Update()
    {
        
    }

    #region Button Presses
        
    void OnDoneButtonPressed()
    {
        // Any returns false when there are no containers or when every one is occupied, so the
        // button then does nothing.
        if (FindObjectsOfType<PaintingContainer>().Any(x => !x.occupied))
            StartCoroutine(PaintingPlacer());
    }

    /// <summary>
    /// Only the first child is toggled, so this component and its coroutine keep running while the
    /// panel is hidden.
    /// </summary>
    void SetVisibility(bool visible) { transform.GetChild(0).gameObject.SetActive(visible); }

    IEnumerator PaintingPlacer()
    {
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);

        UISystem.instance.speechManager.inWorld = true;
        painter.passparnim.SetBool("Painting", false);
        SetVisibility(false);

        
        // The current pose is saved so a right click can pan the camera back along its path.
        Vector3 curCamPos = CameraController.main.transform.position;
        Quaternion curCamRot = CameraController.main.transform.rotation;
        CameraController.main.PanTowards(session.easel.camPlacementPoint, CameraController.RotationBlendMode.BlendFromToOnly, 1f);

        PaintingContainer snap = null;
        // The painting leaves the easel here. The right-click branch puts it back and reassigns
        // easel.painting.
        Painting painting = session.easel.TakeCurrentPainting();
        while (true)
        {
            RaycastHit hit;
            // Only colliders on the Interactable layer count. An occupied container is treated as
            // no hit, so the painting never snaps onto it.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, LayerMask.GetMask("Interactable")))
            {
                snap = hit.transform.GetComponent<PaintingContainer>();
                if (snap != null && snap.occupied)
                    snap = null;
            } else
            {
                snap = null;
            }

            if (Input.GetMouseButtonDown(0) && snap)
            {
                // The agent's NavMeshAgent is turned back on only after three frames have passed
                // with its NavMeshObstacle turned off.
                session.agentContext.agent.GetComponent<NavMeshObstacle>().enabled = false;
                yield return null;
                yield return null;
                yield return null;
                session.agentContext.agent.GetComponent<NavMeshAgent>().enabled = true;
                snap.PutPainting(painting);
                // The stroke record and a copy of the canvas are taken after the painting is put
                // in its container, then baked into it together with the palette.
                StrokeRecorder strokes = painter.TakeStrokeRecord();
                Texture2D tex2D = painter.GetCanvasCopy();
                painting.Finalize(strokes, _colors, tex2D);
                session.onFinished(new InteractableEasel.CompletionResult { paintingPlacementLocation = snap });
                // The session is cleared after the callback runs. Another Done or Close needs a
                // new BeginSession first.
                session = null;
                SetVisibility(true);
                // Only the EASEL bit is cleared, so any other panels in panelStates stay visible.
                UISystem.instance.SetPanelsToShow(UISystem.instance.panelStates &(~UISystem.Panel.EASEL));
                Debug.Log(snap);
                yield break;
            } else if (Input.GetMouseButtonDown(1))
            {
                // On a right click the session stays open. The painting goes back to the easel
                // with zero local offset, the panel reappears and the painting pose resumes.
                UISystem.instance.speechManager.inWorld = false;
                painting.transform.parent = session.easel.transform;
                painting.transform.localPosition = Vector3.zero;
                painting.transform.localRotation = Quaternion.identity;
                session.easel.painting = painting;
                CameraController.main.PanTowards(curCamPos, curCamRot, CameraController.RotationBlendMode.BlendWithPath, 1f);
                SetVisibility(true);
                painter.passparnim.SetBool("Painting", true);
                yield break;
            }

            if (snap)
            {
                painting.transform.position = snap.transform.position;
                painting.transform.rotation = snap.transform.rotation;
            }
            else
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                // With no snap target, the mouse ray is intersected with the plane given by normal
                // up and the point 1.5 above the origin.
                if (Math3d.LinePlaneIntersection(out Vector3 point, ray.origin, ray.direction, Vector3.up, Vector3.up * 1.5f))
                {
                    // The point is lowered to ground height, clamped inside the placement bounds,
                    // then raised by 1.5 again. The clamp therefore works on the ground plane.
                    point -= Vector3.up * 1.5f;
                    Vector3 dir = (point - ray.origin).normalized;
                    Debug.DrawLine(Vector3.zero, point, Color.yellow);
                    Vector3 offset = dir / dir.y * 1.5f;
                    point = PaintingPlacementBoundingBox.instance.ConstrainToBounds(point);
                    point += Vector3.up * 1.5f;
                    painting.transform.position = point; // eye height
                    // The painting faces back toward the camera. The camera's forward is flattened
                    // onto the horizontal, so the painting stays upright whatever the camera
                    // pitch.
                    painting.transform.rotation = Quaternion.LookRotation(Vector3.ProjectOnPlane(-Camera.main.transform.forward, Vector3.up).normalized, Vector3.up);
                }
            }

            yield return null;
        }
    }

    void OnClearButtonPressed()
    {
        painter.Clear();
    }

    void OnCloseButtonPressed()
    {
        // Close does the same cursor, speech and animator teardown as placement. It also resets
        // the painter cache and reports a null placement location.
        painter.ResetCache();
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);

        UISystem.instance.speechManager.inWorld = true;
        UISystem.instance.SetPanelsToShow(UISystem.instance.panelStates & (~UISystem.Panel.EASEL));
        painter.passparnim.SetBool("Painting", false);
        session.onFinished(new InteractableEasel.CompletionResult { paintingPlacementLocation = null });
        session = null;
    }

    #endregion

    public void BeginSession(AgentInteractionContext context, InteractableEasel caller, System.Action<InteractableEasel.CompletionResult> onFinished)
    {
        Debug.Log("Session begun!");
        // A new painting is started only when the easel is empty. A painting returned by a right
        // click is resumed instead.
        if (!caller.painting)
        {
            caller.StartNewPainting();
            painter.NewPainting(caller.painting.GetComponent<MeshRenderer>());
        }
        // The animator is stored on the painter so placement and Close can later clear the same
        // "Painting" flag.
        painter.passparnim = context.agent.GetComponentInChildren<Animator>();
        painter.passparnim.SetBool("Painting", true);
        UISystem.instance.speechManager.inWorld = false;
        session = new Session { agentContext = context, easel = caller, onFinished = onFinished };
    }

    public void ChangeBrushColor(Image col)
    {
        painter.color = col.color;
        // DontRequireReceiver means no error is raised when no parent handles PlayCCSound.
        SendMessageUpwards("PlayCCSound", SendMessageOptions.DontRequireReceiver);
    }

    public void ChangeBrushSize(Slider slider)
    {
        painter.brushSize = slider.value;
    }

    public void ChangeBrushSize(float size)
    {
        painter.brushSize = size;
    }

    public void AlterBrushSize(float alterBy)
    {
        Slider slider = GetComponentInChildren<Slider>();
        // The new size is clamped to the slider's range. For example, size 5, alterBy 2 and range
        // 1..6 give 6, which the slider then passes on to the painter.
        slider.value = Mathf.Clamp(painter.brushSize + alterBy, slider.minValue, slider.maxValue);
        ChangeBrushSize(slider);
    }

    private class Session
    {
        public InteractableEasel easel;
        public AgentInteractionContext agentContext;
        public System.Action<InteractableEasel.CompletionResult> onFinished;
    }
}
