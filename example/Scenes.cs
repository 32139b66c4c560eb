// The game's three scenes built in code from its own components, as Unity's scene files would hold them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Action = System.Action;
using Type = System.Type;

public static class Scenes
{
    /// <summary>
    /// MenuContent assigns this before it builds any panel. The button, field and slider listeners
    /// read it only when they fire, so they use whatever was last assigned.
    /// </summary>
    static UISoundScript uiSound;

    public static void Register()
    {
        // Each scene name maps to the method that builds its objects. Commands.Start loads "boot"
        // through this name.
        Engine.RegisterScene("boot", Boot);
        Engine.RegisterScene("menuContent", MenuContent);
        Engine.RegisterScene("demo", Demo);
    }

    // ---- helpers ----

    static GameObject Make(string name, Transform parent, Vector3 pos, params Type[] comps)
    {
        // Components are added as the object is constructed. SetParent with worldPositionStays
        // false keeps pos as a position relative to the parent.
        var go = new GameObject(name, comps);
        if (parent != null)
            go.transform.SetParent(parent, false);
        go.transform.localPosition = pos;
        return go;
    }

    static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
    {
        T c = go.AddComponent<T>();
        // Each named field is written through Engine.SetField after the component is added, so
        // fields that must be filled in before use get their values here, in the given order.
        foreach (var (field, value) in fields)
            Engine.SetField(c, field, value);
        return c;
    }

    static GameObject Look(GameObject go, Vector3 target)
    {
        // The target is compared with the object's world position, so the object must already be
        // parented and placed when this is called.
        go.transform.rotation = Quaternion.LookRotation(target - go.transform.position, Vector3.up);
        return go;
    }

    /// <summary>
    /// 22050 samples at 44100 Hz make each clip half a second long, with one channel and no
    /// streaming.
    /// </summary>
    static AudioClip Clip(string name) => AudioClip.Create(name, 22050, 1, 44100, false);

    /// <summary>
    /// Numbering starts at 1: Clips("Click") gives Click1 and Click2.
    /// </summary>
    static AudioClip[] Clips(string name, int n = 2) => Enumerable.Range(1, n).Select(i => Clip(name + i)).ToArray();

    static Sprite Blank() => Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));

    static AudioSource Source(GameObject go, AudioClip clip = null, bool loop = false)
    {
        var s = go.AddComponent<AudioSource>();
        s.clip = clip;
        s.loop = loop;
        s.playOnAwake = loop;   // only the ambience loops start by themselves
        return s;
    }

    // A visible model: mesh + renderer with its own material.
    static GameObject Model(GameObject go)
    {
        // Every model gets a new mesh and its own Standard material, so changing one object's
        // material leaves the others alone.
        go.AddComponent<MeshFilter>().sharedMesh = new Mesh();
        go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
        return go;
    }

    static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, int layer)
    {
        go.layer = layer;
        var box = go.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        return box;
    }

    // UI element anchored at the parent's bottom-left corner: pos is its pivot in parent pixels.
    static RectTransform UI(string name, Transform parent, Vector2 pos, Vector2 size, Vector2 pivot, params Type[] comps)
    {
        // RectTransform leads the component list, so the object is created with one instead of a
        // plain Transform. Both anchors at zero make anchoredPosition an offset from the parent's
        // bottom-left corner, and pivot picks the point of the element placed there. With pivot
        // zero, pos (440,160) and size (400,400), the element covers x 440 to 840 and y 160 to
        // 560.
        var rt = (RectTransform)new GameObject(name, new[] { typeof(RectTransform) }.Concat(comps).ToArray()).transform;
        rt.SetParent(parent, false);
        rt.anchorMin = rt.anchorMax = Vector2.zero;
        rt.pivot = pivot;
        rt.sizeDelta = size;
        rt.anchoredPosition = pos;
        return rt;
    }

    static RectTransform Stretch(RectTransform rt)
    {
        // Anchors at the parent's corners, combined with a zero size delta and zero offset, give
        // exactly the parent's rect, whatever pivot UI set.
        rt.anchorMin = Vector2.zero;
        rt.anchorMax = Vector2.one;
        rt.sizeDelta = Vector2.zero;
        rt.anchoredPosition = Vector2.zero;
        return rt;
    }

    // UI element filling its parent.
    static RectTransform Fill(string name, Transform parent, params Type[] comps)
    {
        return Stretch(UI(name, parent, Vector2.zero, Vector2.zero, new Vector2(0.5f, 0.5f), comps));
    }

    /// <summary>
    /// The message is sent only when the action runs, so the target's receiving component may be
    /// added after the button is built.
    /// </summary>
    static Action Send(GameObject target, string message) => () => target.SendMessage(message);

    // A button wired as a scene would: the UI sound (click unless given), then its action.
    static Button Button(string name, Transform parent, Vector2 pos, Vector2 size, Action onClick, Action sound = null)
    {
        // A zero pivot makes pos the button's bottom-left corner. On each click the sound plays
        // first, then the action. The default click sound is looked up on uiSound at click time.
        var button = UI(name, parent, pos, size, Vector2.zero, typeof(Image)).gameObject.AddComponent<Button>();
        button.onClick.AddListener(() => { (sound ?? uiSound.PlayClickSound)(); onClick(); });
        return button;
    }

    // A full-screen button behind the panel's content.
    static void Outside(string name, Transform panel)
    {
        // The panel's other children are created after this one in each panel that uses it. UI
        // draws later siblings on top, so this button only catches clicks that land outside them
        // and sends OnClickOutsideUI to the panel.
        Stretch((RectTransform)Button(name, panel, Vector2.zero, Vector2.zero, Send(panel.gameObject, "OnClickOutsideUI")).transform);
    }

    // Slider with its pivot in the middle, as Unity makes them; pos is its bottom-left corner.
    static Slider MakeSlider(string name, Transform parent, Vector2 pos, Vector2 size, float min, float max, float value,
        Slider.Direction direction, params System.Action<Slider>[] onChange)
    {
        // pos is converted from a corner to the centre pivot. PriceSlider's pos (490,320) and size
        // (300,30) put its pivot at (640,335).
        var go = UI(name, parent, pos + size / 2, size, new Vector2(0.5f, 0.5f)).gameObject;
        var slider = go.AddComponent<Slider>();
        go.AddComponent<SliderExtra>();
        slider.direction = direction;
        // value is set last so it is clamped to the final range. Setting it to 8 while the default
        // 0..1 range was still in place would clamp it to 1.
        slider.maxValue = max;
        slider.minValue = min;
        slider.value = value;
        // Every handler receives the slider itself rather than the new value, and they run in the
        // order given.
        slider.onValueChanged.AddListener(v => { foreach (var a in onChange) a(slider); });
        return slider;
    }

    static InputField Field(string name, Transform parent, Vector2 pos, Vector2 size, Action onChange)
    {
        var field = UI(name, parent, pos, size, Vector2.zero, typeof(Image)).gameObject.AddComponent<InputField>();
        // The type sound plays before onChange on every text change, including changes made from
        // code, such as the "type" command.
        field.onValueChanged.AddListener(s => { uiSound.PlayTypeSound(); onChange(); });
        return field;
    }

    static Text Label(string name, Transform parent, Vector2 pos, Vector2 size)
    {
        return UI(name, parent, pos, size, Vector2.zero).gameObject.AddComponent<Text>();
    }

    static GameObject Panel(string name, Transform ui)
    {
        return Fill(name, ui).gameObject;
    }

    static void Greenlight(string name, Transform panel, Vector2 pos, string source)
    {
        // The button needs to exist before the opener can be added to its object. The lambda
        // captures the opener variable, which is filled in afterwards and read when the button is
        // clicked.
        GreenlightWebsiteOpener opener = null;
        var button = Button(name, panel, pos, new Vector2(200, 50), () => opener.OpenWebsite());
        opener = Add<GreenlightWebsiteOpener>(button.gameObject, ("source", source));
    }

    // ---- boot ----

    static void Boot()
    {
        var manager = Make("Scene Manager", null, Vector3.zero);
        // Two curtains are created as children of the manager, at x -1 on the left and x 1 on the
        // right, and are handed to SceneManager as its curtain animators.
        Add<SceneManager>(manager, ("lCurtain", Curtain("Left Curtain", manager.transform, -1)),
            ("rCurtain", Curtain("Right Curtain", manager.transform, 1)));
    }

    static Animator Curtain(string name, Transform parent, float side)
    {
        var curtain = Make(name, parent, new Vector3(side, 0, 0));
        var animator = curtain.AddComponent<Animator>();
        // Each curtain gets its own AudioSource with an open clip and a close clip.
        Add<CurtainSoundPlayer>(curtain, ("CurtainAudioSource", Source(curtain)),
            ("OpenCurtain", Clip("CurtainOpen")), ("CloseCurtain", Clip("CurtainClose")));
        return animator;
    }

    // ---- menuContent ----

    static void MenuContent()
    {
        // The UI root is created with a RectTransform and a Canvas. Every panel below fills it,
        // and the AudioSource here sits alongside UISoundScript.
        var ui = new GameObject("UI", typeof(RectTransform));
        ui.AddComponent<Canvas>();
        Source(ui);
        uiSound = Add<UISoundScript>(ui, ("clickSound", Clips("Click")), ("sliderSound", Clips("Slider")),
            ("completeSound", Clips("Complete")), ("clearSound", Clips("Clear")), ("typeSound", Clips("Type")),
            ("cCSound", Clips("ColorChange")), ("sizeSound", Clips("Size")));

        // C# evaluates the arguments left to right, so the panels are created and layered in this
        // order, and speechManager is drawn last and on top. uiSound is already set by then.
        Add<UISystem>(ui, ("easel", EaselPanel(ui.transform)), ("paintingInspector", InspectorPanel(ui.transform)),
            ("economyOverviewUI", EconomyPanel(ui.transform)), ("mainMenu", MainMenuPanel(ui.transform)),
            ("gameMenu", GameMenuPanel(ui.transform)), ("winPanel", EndPanel("WinPanel", "Win", typeof(WinUI), ui.transform)),
            ("losePanel", EndPanel("LosePanel", "Lose", typeof(LoseUI), ui.transform)),
            ("speechManager", SpeechManager(ui.transform)));
    }

    static GameObject EaselPanel(Transform ui)
    {
        var panel = Panel("Easel", ui);
        Add<ChangeColorSound>(panel.gameObject, ("CCAudioSource", Source(panel)), ("CCSounds", Clips("EaselColor")));
        var content = Fill("EaselContent", panel.transform);

        // The drawing surface is a 400 by 400 RawImage whose bottom-left corner sits at (440,160).
        var canvas = UI("Canvas", content, new Vector2(440, 160), new Vector2(400, 400), Vector2.zero, typeof(RawImage));
        Add<CanvasPainter>(canvas.gameObject, ("canvas", canvas.GetComponent<RawImage>()));

        var palette = new[] { ("Black", Color.black), ("Red", Color.red), ("Yellow", Color.yellow), ("Blue", Color.blue), ("Green", Color.green) };
        var swatches = new List<Image>();
        for (int i = 0; i < palette.Length; i++)
        {
            // The swatches stack downward in 60-pixel steps: Black at y 510, Red 450, Yellow 390,
            // Blue 330, Green 270.
            var image = UI("Color" + palette[i].Item1, content, new Vector2(900, 510 - i * 60), new Vector2(50, 50), Vector2.zero, typeof(Image)).GetComponent<Image>();
            image.color = palette[i].Item2;
            // image is declared inside the loop, so each listener passes its own swatch.
            // CanvasPainterUI is looked up at click time because it is only added to the panel
            // further down.
            image.gameObject.AddComponent<Button>().onClick.AddListener(() => panel.GetComponent<CanvasPainterUI>().ChangeBrushColor(image));
            swatches.Add(image);
        }

        // A vertical slider 30 px wide just left of the canvas. The brush size runs from 1 to 30
        // and starts at 8.
        MakeSlider("BrushSize", content, new Vector2(360, 160), new Vector2(30, 400), 1, 30, 8, Slider.Direction.BottomToTop,
            s => panel.GetComponent<CanvasPainterUI>().ChangeBrushSize(s), s => uiSound.PlaySizeSound(s));
        // Clear and Done replace the default click with their own sounds. EaselClose keeps the
        // click.
        Button("Clear", content, new Vector2(440, 100), new Vector2(120, 40), Send(panel, "OnClearButtonPressed"), () => uiSound.PlayClearSound());
        Button("EaselClose", content, new Vector2(580, 100), new Vector2(120, 40), Send(panel, "OnCloseButtonPressed"));
        Button("Done", content, new Vector2(720, 100), new Vector2(120, 40), Send(panel, "OnDoneButtonPressed"), () => uiSound.PlayCompleteSound());

        // The swatch list is in palette order, Black first.
        Add<CanvasPainterUI>(panel, ("canvas", canvas.GetComponent<RawImage>()), ("colors", swatches));
        return panel;
    }

    static GameObject InspectorPanel(Transform ui)
    {
        var panel = Panel("Inspector", ui);
        Outside("InspectorOutside", panel.transform);
        // Both fields send their change message to the panel on every edit, after the type sound.
        var name = Field("Name", panel.transform, new Vector2(490, 440), new Vector2(300, 40), Send(panel, "OnNameTextChange"));
        var price = Field("Price", panel.transform, new Vector2(490, 380), new Vector2(300, 40), Send(panel, "OnPriceTextChange"));
        // The price slider runs from 0 to 200 and starts at 0. Each change plays the slider sound
        // first and then sends OnPriceSliderChange.
        var slider = MakeSlider("PriceSlider", panel.transform, new Vector2(490, 320), new Vector2(300, 30), 0, 200, 0,
            Slider.Direction.LeftToRight, s => uiSound.PlaySliderSound(), s => panel.SendMessage("OnPriceSliderChange"));
        var background = Fill("Background", slider.transform, typeof(Image));
        // The shader is found by name at build time, and the background image fills the slider
        // under it.
        background.GetComponent<Image>().material = new Material(Shader.Find("UI/PriceSlider"));
        // PaintingInspectorUI is looked up when Trash is clicked, since it is added after the
        // buttons.
        Button("Trash", panel.transform, new Vector2(490, 240), new Vector2(140, 40), () => panel.GetComponent<PaintingInspectorUI>().TrashPainting());
        Button("InspectorClose", panel.transform, new Vector2(650, 240), new Vector2(140, 40), Send(panel, "OnCloseButtonPressed"));
        Add<PaintingInspectorUI>(panel, ("nameText", name), ("priceText", price), ("priceSlider", slider));
        // The field name is passed exactly as OnEnterEvent spells it.
        Add<OnEnterEvent>(panel, ("SendMessegeUpwards", "OnCloseButtonPressed"));
        return panel;
    }

    static GameObject EconomyPanel(Transform ui)
    {
        var panel = Panel("EconomyOverview", ui);
        Outside("LedgerOutside", panel.transform);
        var box = UI("BalanceBox", panel.transform, new Vector2(340, 220), new Vector2(600, 420), Vector2.zero);
        // The three labels sit side by side at y 170, 200 px apart, below the 600 by 420 balance
        // box.
        Add<EconomyOverviewUI>(panel, ("resultText", Label("Result", panel.transform, new Vector2(340, 170), new Vector2(200, 30))),
            ("savingsText", Label("Savings", panel.transform, new Vector2(540, 170), new Vector2(200, 30))),
            ("totalText", Label("Total", panel.transform, new Vector2(740, 170), new Vector2(200, 30))), ("balanceBox", box));
        Button("LedgerClose", panel.transform, new Vector2(580, 110), new Vector2(120, 40), Send(panel, "OnCloseButtonPressed"));
        return panel;
    }

    static GameObject MainMenuPanel(Transform ui)
    {
        var panel = Panel("MainMenu", ui);
        panel.AddComponent<MainMenuUI>();
        Button("Start", panel.transform, new Vector2(540, 400), new Vector2(200, 50), Send(panel, "OnStartButtonPressed"));
        Button("Exit", panel.transform, new Vector2(540, 330), new Vector2(200, 50), Send(panel, "OnExitButtonPressed"));
        Greenlight("Greenlight", panel.transform, new Vector2(540, 260), "mainMenu");
        return panel;
    }

    static GameObject GameMenuPanel(Transform ui)
    {
        var panel = Panel("GameMenu", ui);
        panel.AddComponent<GameMenuUI>();
        Outside("MenuOutside", panel.transform);
        // The sounds and music groups share one mixer.
        var mixer = new AudioMixer();
        var options = Add<AudioOptions>(panel, ("sounds", new AudioMixerGroup { audioMixer = mixer }),
            ("music", new AudioMixerGroup { audioMixer = mixer }));
        // Both volume sliders run from -80 to 0 and start at 0. The AudioOptions methods are
        // passed directly as handlers and receive the slider.
        MakeSlider("SoundVolume", panel.transform, new Vector2(540, 400), new Vector2(200, 30), -80, 0, 0, Slider.Direction.LeftToRight,
            s => uiSound.PlaySliderSound(), options.ChangeMasterVolume);
        MakeSlider("MusicVolume", panel.transform, new Vector2(540, 350), new Vector2(200, 30), -80, 0, 0, Slider.Direction.LeftToRight,
            s => uiSound.PlaySliderSound(), options.ChangeMusicVolume);
        Button("MenuExit", panel.transform, new Vector2(540, 280), new Vector2(200, 50), Send(panel, "OnExitButtonPressed"));
        return panel;
    }

    static GameObject EndPanel(string name, string prefix, Type script, Transform ui)
    {
        var panel = Panel(name, ui);
        panel.AddComponent(script);
        Button(prefix + "Exit", panel.transform, new Vector2(540, 330), new Vector2(200, 50), Send(panel, "OnExitButtonPressed"));
        // The Greenlight source is the panel name with its first letter lowercased: "WinPanel"
        // gives "winPanel".
        Greenlight(prefix + "Greenlight", panel.transform, new Vector2(540, 260), char.ToLowerInvariant(name[0]) + name.Substring(1));
        return panel;
    }

    static SpeechBubbleManager SpeechManager(Transform ui)
    {
        var manager = Fill("Speech Manager", ui).gameObject;
        Add<TextSound>(manager, ("TextAudioSource", Source(manager)), ("TextSounds", Clips("Text")));
        SpeechBubbleInstance bubble;
        InformationInstance notice;
        // Both prefabs are built while the Engine.Asset() scope is open. The scope is disposed
        // before the manager receives them.
        using (Engine.Asset())
        {
            bubble = SpeechBubblePrefab();
            notice = NotificationPrefab();
        }
        return Add<SpeechBubbleManager>(manager, ("speechBubblePrefab", bubble), ("notificationPrefab", notice));
    }

    static RectTransform Feed(Transform root)
    {
        // Anchor and pivot both sit at the top-right corner, so pos (-20,0) places the feed's
        // top-right corner 20 px left of its parent's. A 320 by 130 box hangs down from there.
        var feed = UI("Feed", root, new Vector2(-20, 0), new Vector2(320, 130), Vector2.one, typeof(Image));
        feed.anchorMin = feed.anchorMax = Vector2.one;   // the feed hangs from the top-right corner
        return feed;
    }

    static SpeechBubbleInstance SpeechBubblePrefab()
    {
        // A null parent leaves this root without a parent. Fill still stretches it, so it fills
        // whatever it is later placed under.
        var root = Fill("Speech Bubble", null);
        // The bottom-centre pivot puts the bubble's lower edge on the point it is positioned at.
        var world = UI("WorldBubble", root, Vector2.zero, new Vector2(240, 80), new Vector2(0.5f, 0), typeof(Image));
        var feed = Feed(root);
        return Add<SpeechBubbleInstance>(root.gameObject, ("worldBubble", world), ("feedBubble", feed),
            ("authorFields", new[] { Label("BubbleAuthor", world, new Vector2(10, 50), new Vector2(220, 24)), Label("FeedAuthor", feed, new Vector2(90, 96), new Vector2(220, 24)) }),
            ("contentBoxes", new[] { Label("BubbleText", world, new Vector2(10, 10), new Vector2(220, 40)), Label("FeedText", feed, new Vector2(90, 10), new Vector2(220, 80)) }),
            ("paintingImage", UI("Painting", feed, new Vector2(10, 10), new Vector2(70, 70), Vector2.zero, typeof(RawImage)).GetComponent<RawImage>()),
            ("authorImage", UI("AuthorImage", feed, new Vector2(10, 85), new Vector2(40, 40), Vector2.zero, typeof(Image)).GetComponent<Image>()),
            ("popupCurve", AnimationCurve.EaseInOut(0, 0, 1, 1)));
    }

    static InformationInstance NotificationPrefab()
    {
        var root = Fill("Notification", null);
        var feed = Feed(root);
        // Unlike the speech bubble, the notification has only a feed box. It adds a popupTime of
        // half a second.
        return Add<InformationInstance>(root.gameObject, ("feedBubble", feed),
            ("notificationTypeImage", UI("TypeIcon", feed, new Vector2(10, 85), new Vector2(40, 40), Vector2.zero, typeof(Image)).GetComponent<Image>()),
            ("contentContextImage", UI("ContextImage", feed, new Vector2(10, 10), new Vector2(70, 70), Vector2.zero, typeof(Image)).GetComponent<Image>()),
            ("header", Label("InfoHeader", feed, new Vector2(90, 96), new Vector2(220, 24))),
            ("content", Label("InfoText", feed, new Vector2(90, 10), new Vector2(220, 80))),
            ("popupCurve", AnimationCurve.EaseInOut(0, 0, 1, 1)), ("popupTime", 0.5f));
    }

    // ---- demo ----

    const int WalkableLayer = 8, InteractableLayer = 9;

    static void Demo()
    {
        // Layer 8 holds walkable ground and layer 9 holds interactable props. The GameManager
        // object carries the day cycle, the agent storage, the spawner and the manager.
        var gm = Make("GameManager", null, Vector3.zero);
        gm.AddComponent<DayCycle>();
        var storage = gm.AddComponent<AIAgentStorage>();
        Add<AgentSpawner>(gm, ("agentSpawnLocation", Make("Agent Spawn Location", gm.transform, new Vector3(4.5f, 0, -9)).transform),
            ("taxIcon", Blank()));
        Add<GameManager>(gm, ("victoryProgressSprite", Blank()));
        Make("Sun", gm.transform, new Vector3(0, 10, 0), typeof(Light)).transform.rotation = Quaternion.Euler(50, -30, 0);
        var path = Make("NavPath", gm.transform, Vector3.zero);
        // Four nodes run along x 4.5 from z -7.5 to z -3.5, named Node1 to Node4, between the
        // spawn point at z -9 and the exit.
        var nodes = new[] { new Vector3(4.5f, 0, -7.5f), new Vector3(4.5f, 0, -6), new Vector3(4.5f, 0, -5), new Vector3(4.5f, 0, -3.5f) };
        Add<NavPath>(path, ("path", nodes.Select((p, i) => Make("Node" + (i + 1), path.transform, p).transform).ToArray()));
        using (Engine.Asset())
            Engine.SetField(storage, "agents", new List<GameObject> { Customer("CustomerA", 1.6f, 25), Customer("CustomerB", 1.3f, 40) });

        var player = Make("Player", null, Vector3.zero);
        player.AddComponent<PlayerEconomy>();
        player.AddComponent<Player>();

        Cameras();
        Painter();
        Look(Make("Camera Rest", null, new Vector3(0, 6, -8)), new Vector3(0, 0.5f, 0.5f)).AddComponent<InitialCameraPanTrigger>();

        // Corners in the order whose edge normals point outwards, the side ConstrainToBounds pulls points back from.
        var bounds = Make("Placement Bounds", null, Vector3.zero);
        // Together the corners form an 8 by 8 square. They are created as children in this order
        // before the bounds component is added.
        foreach (var (x, z) in new[] { (-4, -4), (4, -4), (4, 4), (-4, 4) })
            Make("Corner", bounds.transform, new Vector3(x, 0, z));
        bounds.AddComponent<PaintingPlacementBoundingBox>();

        // The box is 0.1 high and centred at y -0.05, so the floor's top surface lies at y 0.
        Box(Make("Floor", null, new Vector3(0, -0.05f, 0)), Vector3.zero, new Vector3(10, 0.1f, 10), WalkableLayer);
        Easel();
        for (int i = 1; i <= 3; i++)
            Spot(i, new Vector3(-6 + 3 * i, 1.5f, 5));
        CashRegister();
        Interactable<InteractableBed>("Bed", new Vector3(-3.5f, 0, -4), new Vector3(0, 0.3f, 0), new Vector3(2, 0.6f, 1.2f), new Vector3(0, 0, 1.2f));
        Make("Exit", null, new Vector3(4.5f, 0, -4)).tag = "Exit";
        Door();
        Ambience();
    }

    static GameObject Customer(string name, float speed, int budget)
    {
        var c = Make(name, null, Vector3.zero);
        var agent = c.AddComponent<NavMeshAgent>();
        agent.speed = speed;
        // The prefab's NavMeshAgent starts switched off.
        agent.enabled = false;
        c.AddComponent<AgentActionSystem>();
        Add<AICustomerPersona>(c, ("authorImage", Blank()), ("budget", budget));
        Add<CustomerSoundPlayer>(c, ("customerVoiceSource", Source(c)), ("customerFootstepSource", Source(Make("Feet", c.transform, Vector3.zero))),
            ("customerFootsteps", Clips("Step")), ("customerPositiveReactions", Clips("Ooh")), ("customerNegativeReactions", Clips("Ugh")),
            ("customerBuy", Clips("Buy")), ("customerMumble", Clips("Mumble")));
        // Speech bubbles anchor to a point 2.2 above the customer's feet.
        Add<AICustomerController>(c, ("speechBubbleTransform", Make("Bubble Point", c.transform, new Vector3(0, 2.2f, 0)).transform));
        var model = Make("Model", c.transform, Vector3.zero);
        model.AddComponent<Animator>();
        model.AddComponent<CustomerFootstepDelegator>();
        Add<PlebSounds>(model, ("plebAudioSource", Source(model)), ("plebFootstepSounds", Clips("PlebStep")));
        return c;
    }

    static void Cameras()
    {
        var centre = new Vector3(0, 0.5f, 0.5f);
        // The main camera looks from (0,7.5,-10) at the same centre that Camera Rest faces.
        var cam = Look(Make("Main Camera", null, new Vector3(0, 7.5f, -10)), centre);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<CameraWaver>();
        Add<CameraController>(cam, ("panTravelCurve", AnimationCurve.EaseInOut(0, 0, 1, 1)), ("panSpeed", 2f));
        cam.AddComponent<EnableCameraDepthInForward>();

        // Tagged too, so Camera.main follows the camera the swapper enables.
        var overview = Look(Make("Overview Camera", null, new Vector3(0, 12, -2)), Vector3.zero);
        overview.tag = "MainCamera";
        // The swapper's list holds only the overview camera. The main camera is not in it.
        Add<CameraSwapper>(overview, ("cameras", new List<Camera> { overview.AddComponent<Camera>() }));

        var rig = Make("Camera Rig", null, Vector3.zero);
        var rail = Make("Camera Rail", rig.transform, Vector3.zero);
        // The three rail nodes become children of the rail in this order, from left to right and
        // then forward.
        foreach (var p in new[] { new Vector3(-2.5f, 4.5f, -6), new Vector3(2.5f, 4.5f, -6), new Vector3(0, 3.5f, -3) })
            Make("Rail Node", rail.transform, p);
        Add<CameraTravelNodes>(rail, ("inEditorFrom", Make("EditorFrom", rig.transform, new Vector3(0, 6, -8)).transform),
            ("inEditorTo", Make("EditorTo", rig.transform, new Vector3(0, 1.7f, 2.5f)).transform));
    }

    static void Painter()
    {
        var p = Make("Passpartout", null, new Vector3(0, 0, -2));
        p.AddComponent<NavMeshAgent>();
        // The obstacle component starts disabled, while the agent stays enabled.
        p.AddComponent<NavMeshObstacle>().enabled = false;
        p.AddComponent<AgentActionSystem>();
        p.AddComponent<MainCharacterController>();
        Add<PasspartoutSoundScript>(p, ("passpartoutVoiceSource", Source(p)), ("passPartoutFootstepsSource", Source(p)),
            ("footstepSounds", Clips("PainterStep")), ("mumbleSounds", Clips("PainterMumble")));
        var model = Make("Model", p.transform, Vector3.zero);
        model.AddComponent<Animator>();
        model.AddComponent<PassparnimEventCatcher>();
    }

    // An interactable prop: model, box collider on the Interactable layer, and a stand point facing it.
    static T Interactable<T>(string name, Vector3 pos, Vector3 center, Vector3 size, Vector3 stand, params (string, object)[] fields) where T : AgentInteractable
    {
        var go = Model(Make(name, null, pos));
        Box(go, center, size, InteractableLayer);
        var standPoint = Make(name + "Stand", go.transform, stand);
        // The stand's world position is read after parenting, and y is dropped so the stand turns
        // only about the vertical. For the Easel at (-3,0,0) with the stand at local (0,0,-1.2),
        // facing is (0,0,1.2), so the stand faces +z toward the easel.
        var facing = pos - standPoint.transform.position;
        standPoint.transform.rotation = Quaternion.LookRotation(new Vector3(facing.x, 0, facing.z), Vector3.up);
        // interactionTransform is appended after any caller fields.
        return Add<T>(go, fields.Append(("interactionTransform", (object)standPoint.transform)).ToArray());
    }

    static void Easel()
    {
        var pos = new Vector3(-3, 0, 0);
        var easel = Interactable<InteractableEasel>("Easel", pos, new Vector3(0, 1, 0), new Vector3(1.2f, 2, 0.4f), new Vector3(0, 0, -1.2f),
            ("canvasMesh", new Mesh()));
        // These points are assigned after the component is added, without Engine.SetField.
        easel.camLookPoint = Look(Make("EaselView", easel.transform, new Vector3(0, 1.7f, -2)), pos + new Vector3(0, 1.2f, 0)).transform;
        easel.camPlacementPoint = Look(Make("PlacementView", easel.transform, new Vector3(3, 4, -5)), new Vector3(0, 1.5f, 5)).transform;
    }

    static void Spot(int i, Vector3 pos)
    {
        var frame = Model(Make("Frame" + i, null, pos));
        frame.transform.rotation = Quaternion.Euler(0, 180, 0);   // facing into the room (-z)
        var spot = Make("Spot" + i, frame.transform, Vector3.zero);
        Box(spot, Vector3.zero, new Vector3(1, 1, 0.1f), InteractableLayer);
        spot.AddComponent<PaintingContainer>();
        // The frame's 180-degree turn flips local +z to world -z. For Spot1 at (-3,1.5,5), the
        // stand lands at (-3,0,3.8), on the floor in front of the wall.
        var stand = Make("Spot" + i + "Stand", spot.transform, new Vector3(0, -1.5f, 1.2f));
        stand.transform.rotation = Quaternion.identity;   // the painter faces the wall (+z)
        // The view point sits 2.2 into the room and 0.2 above the frame's centre, looking back at
        // the frame.
        var view = Look(Make("Spot" + i + "View", spot.transform, new Vector3(0, 0.2f, 2.2f)), pos);
        Add<InteractablePainting>(spot, ("interactionTransform", stand.transform), ("cameraViewPoint", view.transform));
    }

    static void CashRegister()
    {
        var register = Interactable<InteractableRegister>("Register", new Vector3(3, 0, 2), new Vector3(0, 0.5f, 0), new Vector3(1, 1, 0.6f), new Vector3(0, 0, -1));
        var till = Make("Till", register.transform, new Vector3(0, 1, 0));
        till.AddComponent<Animator>();
        // The till's clip does not loop and does not play on awake.
        Source(till, Clip("Kaching"));
        till.AddComponent<RegisterTrigger>();
    }

    static void Door()
    {
        var door = Make("Door", null, new Vector3(4.5f, 0, -5));
        // The hinge sits half a unit along -x from the door's origin. Opening and closing use the
        // same ease-in-out curve.
        Add<Door>(door, ("doorHinge", Make("Hinge", door.transform, new Vector3(-0.5f, 0, 0)).transform),
            ("openCurve", AnimationCurve.EaseInOut(0, 0, 1, 1)), ("closeCurve", AnimationCurve.EaseInOut(0, 0, 1, 1)));
    }

    static void Ambience()
    {
        var amb = Make("Ambience", null, Vector3.zero);
        // Each loop gets its own child source that starts playing on its own. The separate
        // AmbienceClip source has no clip assigned here.
        AudioSource Loop(int i) => Source(Make("AmbienceLoop" + i, amb.transform, Vector3.zero), Clip("AmbienceLoop" + i), true);
        Add<AmbienceManager>(amb, ("AmbienceLoop1", Loop(1)), ("AmbienceLoop2", Loop(2)), ("AmbienceLoop3", Loop(3)),
            ("AmbienceClip", Source(Make("AmbienceClip", amb.transform, Vector3.zero))), ("RandomSound", Clips("AmbienceRandom")),
            ("FadeSpeed", 0.5f), ("AmbienceLoopVolume", 0.8f), ("IntervalCountdownSet", 30f));
    }
}
