// The scenes as the editor would have saved them: objects, components, field values, clips and
// tags. No game logic lives here.
using System;
using System.Collections.Generic;
using CalriZo;
using MeldeRio;
using SIS;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Top-level objects are built inactive and held here until Load activates them, in the order
    /// they were built.
    /// </summary>
    static readonly List<GameObject> Roots = new List<GameObject>();
    /// <summary>
    /// The inactive holder for the current scene's templates; Looper and Runner set it before any
    /// Prefab or Piece call.
    /// </summary>
    static Transform _prefabs;

    /// <summary>Where the receipt validator posts; the RECEIPT_VALIDATOR_URL setting points it elsewhere.</summary>
    public static string ReceiptValidatorUrl =>
        Environment.GetEnvironmentVariable("RECEIPT_VALIDATOR_URL") ?? "http://127.0.0.1:8766/validate";

    /// <summary>
    /// A root starts inactive and is queued only when active is true, so a root built with active
    /// false stays off after Load. A child gets its active flag at once, but nothing on it runs
    /// until its root is activated.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, bool active = true, string tag = null)
    {
        var go = new GameObject(name, parent != null && parent is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
        if (parent == null)
        {
            go.SetActive(false);
            if (active) Roots.Add(go);
        }
        else
        {
            // Passing false keeps local values, so positions set afterwards are relative to the
            // parent.
            go.transform.SetParent(parent, false);
            go.SetActive(active);
        }
        if (tag != null) go.tag = tag;
        return go;
    }

    /// <summary>
    /// A UI object always gets a RectTransform, is never queued as a root, and always needs a
    /// parent.
    /// </summary>
    static GameObject Ui(string name, Transform parent, bool active = true, string tag = null)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        if (tag != null) go.tag = tag;
        return go;
    }

    static Text Label(string name, Transform parent, string text, bool active = true)
    {
        var t = Ui(name, parent, active).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Image Picture(string name, Transform parent, bool active = true) => Ui(name, parent, active).AddComponent<Image>();

    /// <summary>
    /// The box size is in the object's local units, so Vector3.one fills exactly the object's
    /// scale.
    /// </summary>
    static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// Objects given the same Material instance share it: both arms share the gloves material, and
    /// the floor light shares light_1 with GameManager.
    /// </summary>
    static Renderer Paint(GameObject go, Material material)
    {
        var r = go.AddComponent<Renderer>();
        r.sharedMaterial = material;
        return r;
    }

    /// <summary>
    /// Templates sit under the inactive holder, so their scripts never run; uiManager instantiates
    /// live copies under the canvas.
    /// </summary>
    static GameObject Prefab(string name)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(_prefabs, false);
        return go;
    }

    /// <summary>Puts the built roots into play, in order, as loading the scene does.</summary>
    static void Load()
    {
        // The list is cleared so that building another scene does not activate these roots again.
        foreach (var root in Roots) root.SetActive(true);
        Roots.Clear();
    }

    public static void Looper()
    {
        // The holder is made inactive before anything is parented to it.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        _prefabs = prefabs.transform;

        // GameManager first: its Start must run before PlayerLooper's.
        var gmObj = Obj("GameManager");
        var gm = gmObj.AddComponent<GameManager>();
        gm.ThumbnailManager = gmObj.AddComponent<ThumbnailManager>();

        var light1 = new Material("light_1");
        var electric = new Material("electric");
        var glowMaterial = new Material("glow");
        gm.light_1 = light1;
        gm.electric = electric;
        gm.GlowColors = new[]
        {
            new Color(0f, 0.9f, 1f), new Color(1f, 0.2f, 0.8f), new Color(1f, 0.9f, 0.1f),
            new Color(0.2f, 1f, 0.3f), new Color(1f, 0.5f, 0f)
        };

        // The track: the floor slides in under WorldFloor; the gate stands at its far end.
        var world = Obj("WorldFloor");
        world.transform.localPosition = new Vector3(-1.18f, 2.31f, 6.21f);
        gm.WorldFloor = world;
        var floor = Obj("Floor", world.transform, tag: "floor");
        // Subtracting the parent's position puts the floor's world centre at (0, -0.5, 10): local
        // (1.18, -2.81, 3.79) plus (-1.18, 2.31, 6.21). Its 1-unit height puts its top at y 0, and
        // its length of 24 covers z -2 to 22.
        floor.transform.localPosition = new Vector3(0f, -0.5f, 10f) - world.transform.localPosition;
        floor.transform.localScale = new Vector3(4f, 1f, 24f);
        Box(floor, Vector3.one);
        Paint(floor, new Material("floor"));
        var floorLight = Obj("FloorLight", world.transform);
        gm.floorLight = floorLight.AddComponent<floorBright>();
        floorLight.AddComponent<lightBuzz>();
        Paint(floorLight, light1);

        var gate = Obj("Gate");
        gate.transform.position = new Vector3(0f, 1f, 20f);
        // The trigger is as wide as the floor, 4 units, and stands at z 20, inside the floor's
        // span.
        Box(gate, new Vector3(4f, 3f, 0.5f), true);
        var gateScript = gate.AddComponent<looperGate>();
        gm.looperGateObj = gate;

        var glow = Obj("Glow");
        Paint(glow, glowMaterial);
        gm.Glow = glow;
        gm.Directional = Obj("Directional Light").AddComponent<Light>();
        gm.particles = Obj("Particles");
        // An inactive root is never queued, so this object stays off after Load until the game
        // switches it on.
        gm.particles50 = Obj("Particles50", active: false);

        // The player, with the camera and the arms.
        var playerObj = Obj("Player");
        // With a 1-high box centred at y 0.5, the player's underside sits at y 0, on top of the
        // floor.
        playerObj.transform.position = new Vector3(0f, 0.5f, 0f);
        playerObj.AddComponent<Rigidbody>();
        Box(playerObj, new Vector3(0.6f, 1f, 0.6f));
        var anim = playerObj.AddComponent<Animation>();
        // The two clips are one and two seconds long.
        anim.AddClip("CameraRun", 1f);
        anim.AddClip("CameraRunLong", 2f);
        var player = playerObj.AddComponent<PlayerLooper>();
        player.animator = playerObj.AddComponent<Animator>();
        // As a child of the player, the camera moves with it; the MainCamera tag is what
        // Camera.main looks up.
        var cam = Obj("Camera", playerObj.transform, tag: "MainCamera");
        cam.AddComponent<Camera>();
        player.CameraObj = cam;
        var arms = Obj("Arms", cam.transform);
        var gloves = new Material("gloves");
        player.Arms = arms;
        player.Arm1 = Paint(Obj("Arm1", arms.transform), gloves);
        player.Arm2 = Paint(Obj("Arm2", arms.transform), gloves);
        player.gloves50 = new Material("gloves50");
        // The hit particles start switched off.
        var hit = Obj("HitParticles", playerObj.transform, false);
        player.hitPart = hit;
        player.hitParticle = hit.AddComponent<ParticleSystem>();
        gm.player = player;

        // Two sets of blocks hang over the track, each in its holder; one set is picked a run. Each
        // set stands in two groups of three, a unit apart, that one jump clears; the groups are 9.7
        // apart, so the runner lands and can jump again before the next. Block 0 stands second in
        // its group and block 1 first, so whichever blocks are down, the groups' front blocks stay
        // 9.7 apart, give or take one place.
        var dropperObj = Obj("Dropper");
        var dropper = dropperObj.AddComponent<Dropper>();
        // Odd indices become kill blocks, so in set A those are z 16.5, 6.8 and 18.5, and in set B
        // z 16.7, 18.7 and 9.
        dropper.Blocks = BlockSet("BlocksA", new[] { 7.8f, 16.5f, 17.5f, 6.8f, 8.8f, 18.5f }, electric, out var holderA);
        dropper.Blocks1 = BlockSet("BlocksB", new[] { 8f, 16.7f, 7f, 18.7f, 17.7f, 9f }, electric, out var holderB);
        // The third set is an empty array rather than null.
        dropper.Blocks2 = new GameObject[0];
        // Holders are listed in the same order as Blocks and Blocks1.
        dropper.BlocksObjs = new[] { holderA, holderB };
        var blur = Obj("BlockBlur", active: false);
        // The blur is scaled to BlockSize, matching the blocks.
        blur.transform.localScale = new Vector3(0.629534f, 0.629534f, 0.629534f);
        dropper.blockBlur = blur;
        // The marker starts off, and its 3 by 3 by 4 trigger box is handed to its own tutorial
        // component.
        var marker = Obj("TutorialMarker", active: false);
        marker.AddComponent<tutorial>().colliderBox = Box(marker, new Vector3(3f, 3f, 4f), true);
        dropper.tutorial = marker;
        gm.dropper = dropper;

        // The canvas and what stays on it.
        var canvas = Obj("Canvas");
        var ui = canvas.transform;
        var creditImage = Picture("CreditImage", ui);
        gm.creditImage = creditImage.rectTransform;
        gm.creditText = Label("CreditText", ui, "0");
        gm.creditUp = Picture("CreditUp", ui).rectTransform;
        var best = Ui("Best", ui).AddComponent<BestManager>();
        best.bestText = Label("BestText", best.transform, "");
        gm.Best = best;
        // The loop counter labels are wired to the gate's script, not to GameManager.
        gateScript.loops = Label("LoopCount", ui, "0");
        gateScript.loopText = Label("LoopText", ui, "Loops");
        gateScript.logo = Picture("IntroLogo", ui).rectTransform;
        var cont = Ui("ContinueCountdown", ui);
        gm.continueObj = cont;
        gm.continueRing = Picture("Ring", cont.transform);
        gm.continueCount = Label("Count", cont.transform, "3");
        var tut = Ui("Tutorial", ui).AddComponent<TutorialManager>();
        tut.Background = Picture("Background", tut.transform);
        tut.tutorialMessaage = Label("Message", tut.transform, "");
        gm.TutorialManager = tut;
        // The shop is built live on the canvas, unlike the four panels below, which are templates.
        Shop(ui);

        var uiObj = Obj("UIManager");
        var uim = uiObj.AddComponent<uiManager>();
        uim.Canvas = ui;
        // Each panel is a template under the inactive holder; uiManager instantiates a fresh copy
        // every time it opens one.
        uim.MainMenuPrefab = MainMenu();
        uim.GameOverPrefab = GameOver();
        uim.ContinuePrefab = ContinuePanel();
        uim.OptionsPrefab = Options();
        gm.UIManager = uim;
        Obj("EventSystem").AddComponent<EventSystem>();

        // The store, the ads and the listener.
        var iap = Obj("IAPManager");
        iap.AddComponent<SelriniaDBManager>();
        iap.AddComponent<IAPManager>();
        var validator = iap.AddComponent<ReceiptValidatorServer>();
        // The validation address comes from ReceiptValidatorUrl, so setting the environment
        // variable redirects it without any code change.
        validator.serverUrl = ReceiptValidatorUrl;
        validator.verificationType = VerificationType.onStart;
        Obj("IAPListener").AddComponent<SelriniaIAPListener>();
        Obj("AdManager").AddComponent<AdManager>();

        // Loading comes last, so no component wakes up while its fields are still unset.
        Load();
    }

    /// <summary>The older scene: the runner on an endless generated track.</summary>
    public static void Runner()
    {
        // _prefabs is replaced with a holder for this scene's templates.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        _prefabs = prefabs.transform;

        var playerObj = Obj("Player");
        playerObj.transform.position = new Vector3(0f, 0.5f, 0f);
        playerObj.AddComponent<Rigidbody>();
        Box(playerObj, new Vector3(0.6f, 1f, 0.6f));
        var player = playerObj.AddComponent<Player>();
        // The player's speed is 6 along z only.
        player.moveSpeed = new Vector3(0f, 0f, 6f);
        // BoostOn starts off; Show reports its activeSelf as boost on or off.
        player.boostOn = Obj("BoostOn", playerObj.transform, false);
        var cam = Obj("Camera", playerObj.transform, tag: "MainCamera");
        // The camera sits 1.5 above the player and 0.93 behind it.
        cam.transform.localPosition = new Vector3(0f, 1.5f, -0.93f);
        cam.AddComponent<Camera>();

        var manager = Obj("PlatformManager").AddComponent<PlatformManager>();
        // The start piece is a 4 by 1 by 12 template.
        manager.StartPiecePrefab = Piece("StartPiece", new Vector3(4f, 1f, 12f));
        manager.Segments = new[]
        {
            SegmentPrefab("Flat", new Vector3(4f, 1f, 6f), new Vector3(4f, 1f, 10f), -1f, 1f),
            SegmentPrefab("Step", new Vector3(3f, 1f, 3f), new Vector3(4f, 1.5f, 5f), -2f, 2f)
        };
        // These values are handed to PlatformManager exactly as given.
        manager.NumberOfObjects = 6;
        manager.RecycleOffset = 10f;
        manager.StartPosition = new Vector3(0f, -0.5f, -2f);
        manager.MinGap = new Vector3(0f, -0.5f, 1f);
        manager.MaxGap = new Vector3(0f, 0.5f, 2.5f);

        Load();
    }

    /// <summary>
    /// A piece has a plain Transform, unlike a UI Prefab. Its unit box fills its scale, and each
    /// piece gets a new material named after it.
    /// </summary>
    static GameObject Piece(string name, Vector3 scale)
    {
        var piece = new GameObject(name);
        piece.transform.SetParent(_prefabs, false);
        piece.transform.localScale = scale;
        Box(piece, Vector3.one);
        Paint(piece, new Material(name));
        return piece;
    }

    static GameObject SegmentPrefab(string name, Vector3 minSize, Vector3 maxSize, float minY, float maxY)
    {
        // The template's scale starts at minSize, the same value as MinSize.
        var segment = Piece(name, minSize).AddComponent<Segment>();
        segment.MinSize = minSize;
        segment.MaxSize = maxSize;
        segment.MinY = minY;
        segment.MaxY = maxY;
        return segment.gameObject;
    }

    /// <summary>
    /// The blocks use the same edge length as the blur's scale.
    /// </summary>
    const float BlockSize = 0.629534f;

    static GameObject[] BlockSet(string name, float[] zs, Material electric, out GameObject holder)
    {
        // Both holders are inactive roots, so neither set is in play after Load until the game
        // switches one on.
        holder = Obj(name, active: false);
        // The block offsets subtract this position, so each block's world x is 0 and its world z
        // is exactly zs[i]; z 7.8, for example, is stored as local -0.7.
        holder.transform.position = new Vector3(1.3f, 9f, 8.5f);
        var blocks = new GameObject[zs.Length];
        for (int i = 0; i < zs.Length; i++)
        {
            // Odd indices are kill blocks: tagged "kill", painted electric, and given extra
            // children.
            bool kill = i % 2 == 1;
            var block = Obj(name + "_" + i, holder.transform, tag: kill ? "kill" : null);
            // The blocks are the size of the blur that follows them, and land on the floor.
            block.transform.localPosition = new Vector3(-1.3f, 2f + BlockSize / 2, zs[i] - 8.5f);
            block.transform.localScale = new Vector3(BlockSize, BlockSize, BlockSize);
            Box(block, Vector3.one);
            Paint(block, kill ? electric : new Material("block"));
            if (kill)
            {
                Obj("Body", block.transform);
                Paint(Obj("Charge", block.transform, false), new Material("charge"));
                // The kill zone is 1.2 local units, about 0.755 world units once scaled by
                // 0.629534, so it reaches past the block on every side.
                Box(Obj("KillZone", block.transform), new Vector3(1.2f, 1.2f, 1.2f), true).gameObject.AddComponent<kill>();
                // The sprayer and bolt start switched off, like the charge.
                Obj("Sprayer", block.transform, false);
                Obj("Bolt", block.transform, false);
            }
            blocks[i] = block;
        }
        return blocks;
    }

    static void Shop(Transform ui)
    {
        var shop = Ui("Shop", ui);
        var anim = shop.AddComponent<Animation>();
        // The animation event fires at the very start of the half-second clip and calls its method
        // by name.
        anim.AddClip("shop", 0.5f, new AnimationEvent { time = 0f, functionName = "CloseShopIns" });
        var manager = shop.AddComponent<ShopManager>();
        var shopUi = Ui("ShopUI", shop.transform);
        var script = shop.AddComponent<ShopUIManager>();
        script.ShopUI = shopUi;
        script.background = Picture("Background", shopUi.transform);
        script.header = Picture("Header", shopUi.transform);
        Label("Title", script.header.transform, "Shop");
        script.message = Picture("Message", shopUi.transform);
        manager.messageText = Label("MessageText", script.message.transform, "");
        // Each product id is a fixed prefix followed by one of these five pack ids.
        var packs = new[] { ("creditpack1", "25 credits"), ("creditpack2", "75 credits"), ("creditpack3", "200 credits"),
            ("creditpack4", "500 credits"), ("removeads", "Remove ads") };
        foreach (var (id, text) in packs)
        {
            var item = Ui("Item_" + id, shopUi.transform).AddComponent<LoopsIAPItem>();
            item.productId = "com.selrinia.looper." + id;
            item.backSprite = Picture("Back", item.transform);
            Label("Label", item.transform, text);
        }
        // These three labels carry no script; moves reach methods through Click's Type.Method
        // form, not through labels.
        Label("FreeCredits", shopUi.transform, "Watch an ad: 10 credits");
        Label("Restore", shopUi.transform, "Restore");
        Label("Close", shopUi.transform, "Close");
    }

    static GameObject MainMenu()
    {
        var menu = Prefab("MainMenu");
        // The menu root itself also carries the Ignore tag.
        menu.tag = "Ignore";
        var script = menu.AddComponent<MenuUIManager>();
        var t = menu.transform;
        script.StartObj = Label("Start", t, "Start").gameObject;
        Label("Shop", t, "Shop");
        Label("Leaderboard", t, "Leaderboard");
        Label("Achievements", t, "Achievements");
        Label("Options", t, "Options");
        // Tagged Ignore: the intro leaves what the scripts switch on and off themselves alone.
        script.EveryplayButton = Label("Replays", t, "Replays").gameObject;
        script.EveryplayButton.tag = "Ignore";
        script.Hand = Picture("Hand", t).rectTransform;
        var hint = Picture("TapHint", t);
        // The flash component is given the tap hint to animate.
        menu.AddComponent<flash>().Flash = hint.rectTransform;
        return menu;
    }

    static GameObject GameOver()
    {
        var panel = Prefab("GameOver");
        var script = panel.AddComponent<GameOverUIManager>();
        var anim = panel.AddComponent<Animation>();
        // Both clips carry an event at time 0 that calls a method by name.
        anim.AddClip("congrats", 0.5f, new AnimationEvent { time = 0f, functionName = "TottleCongrats" });
        anim.AddClip("audiocontrol", 0.5f, new AnimationEvent { time = 0f, functionName = "HideAudio" });
        script.ShareControl = panel.AddComponent<NativeShare>();
        var t = panel.transform;
        // Every array has two slots, filled in the loop: index 0 for the vertical layout and 1 for
        // the horizontal one.
        script.Loops = new Text[2];
        script.Best = new Text[2];
        script.Bestobj = new GameObject[2];
        script.background = new Image[2];
        script.ReplayHolder = new RectTransform[2];
        script.ReplayButton = new GameObject[2];
        script.PortraitOverlay = new RectTransform[2];
        script.AudioOn = new Image[2];
        script.AudioOff = new Image[2];
        script.statResults = new Text[2];
        script.stats = new GameObject[2];
        var layouts = new[] { Ui("Vertical", t), Ui("Horizontal", t) };
        for (int i = 0; i < 2; i++)
        {
            var l = layouts[i].transform;
            // The "Wide" suffix keeps the two layouts' names apart, e.g. "Loops" and "LoopsWide".
            var w = i == 0 ? "" : "Wide";
            script.background[i] = Picture("Background" + w, l);
            Label("LoopsLabel" + w, l, "Loops");
            script.Loops[i] = Label("Loops" + w, l, "0");
            script.Best[i] = Label("Best" + w, l, "");
            script.Bestobj[i] = script.Best[i].gameObject;
            var stats = Ui("Stats" + w, l, tag: "Ignore");
            script.stats[i] = stats;
            // The four stat names are joined by line breaks, which Show prints as " | ".
            Label("StatNames" + w, stats.transform, "Continues\nBest streak\nJumps\nSpeed");
            script.statResults[i] = Label("StatResults" + w, stats.transform, "");
            script.ReplayHolder[i] = Ignored(Picture("ReplayHolder" + w, l)).rectTransform;
            // The replay button is parented to its holder's RectTransform.
            script.ReplayButton[i] = Label("WatchReplay" + w, script.ReplayHolder[i], "Watch replay").gameObject;
            script.PortraitOverlay[i] = Ignored(Picture("ReplayOverlay" + w, l)).rectTransform;
            Label("Rerun" + w, l, "Rerun");
            Label("Home" + w, l, "Home");
            Label("Share" + w, l, "Share");
            Label("Leaderboard" + w, l, "Leaderboard");
            Label("Shop" + w, l, "Shop");
            Label("Options" + w, l, "Options");
            script.AudioOn[i] = Ignored(Picture("AudioOn" + w, l));
            script.AudioOff[i] = Ignored(Picture("AudioOff" + w, l));
        }
        script.Vertical = layouts[0];
        script.Horizontal = layouts[1];
        // The vertical layout starts as the active one.
        script.ActiveUI = layouts[0];
        var audio = Picture("AudioWindow", t);
        script.audioWindowObj = audio.rectTransform;
        Label("MusicLabel", audio.transform, "Music");
        script.musicText = Label("Music", audio.transform, "ON");
        Label("SoundLabel", audio.transform, "Sound");
        script.fxText = Label("Sound", audio.transform, "ON");
        script.darken = Picture("Darken", t).gameObject;
        // The congratulation window and its darkening both start switched off.
        var congrats = Picture("Congrats", t, false);
        Label("CongratsText", congrats.transform, "50 loops! You beat the game!");
        script.CongratsMessage = congrats.gameObject;
        script.CongratsDarken = Picture("CongratsDarken", t, false).gameObject;
        return panel;
    }

    /// <summary>Tagged Ignore: the intro leaves what the scripts switch on and off themselves alone.</summary>
    static T Ignored<T>(T part) where T : Component
    {
        // The same component is returned so the call can wrap a builder expression in place.
        part.gameObject.tag = "Ignore";
        return part;
    }

    static GameObject ContinuePanel()
    {
        var panel = Prefab("Continue");
        var script = panel.AddComponent<ContinueUIManager>();
        var holder = Ui("ContinueHolder", panel.transform);
        var h = holder.transform;
        script.ContinueHolder = holder;
        script.ContinueWindow = Picture("Window", h);
        Label("Title", h, "Continue?");
        script.CountdownImage = Picture("CountdownRing", h);
        script.CountdownText = Label("Countdown", h, "3");
        script.ContinueCostText = Label("Cost", h, "");
        script.AdButton = Label("WatchAd", h, "Watch an ad").gameObject;
        script.CreditsRemaining = Label("CreditsRemaining", h, "");
        script.CreditsRemainingObj = script.CreditsRemaining.gameObject;
        // The after-ad window starts switched off.
        var postAd = Ui("PostAdHolder", panel.transform, false);
        script.PostAdHolder = postAd;
        script.PostAdWindow = Picture("Window", postAd.transform);
        Label("Continue", postAd.transform, "Continue for free");
        return panel;
    }

    static GameObject Options()
    {
        var panel = Prefab("Options");
        var script = panel.AddComponent<OptionsManager>();
        var t = panel.transform;
        script.Background = Picture("Background", t);
        script.VersionText = Label("Version", t, "");
        // Each toggle's handler is named by a string and resolved on the options script.
        script.HandsToggle = Toggle("Hands", t, script, "ShowHands_OnChange");
        script.ShakeToggle = Toggle("Shake", t, script, "Shake_OnChange");
        script.MusicToggle = Toggle("Music", t, script, "Music_OnChange");
        script.SFXToggle = Toggle("Sound", t, script, "SFX_OnChange");
        Label("Close", t, "Close");
        Label("Contact", t, "Contact us");
        Label("Rate", t, "Rate");
        return panel;
    }

    static Toggle Toggle(string name, Transform parent, OptionsManager target, string handler)
    {
        var toggle = Ui(name, parent).AddComponent<Toggle>();
        // This persistent listener, with its target and method name, is what Program.Click matches
        // to switch a toggle rather than call the method directly.
        toggle.onValueChanged.AddPersistentListener(target, handler);
        Label("Label", toggle.transform, name);
        return toggle;
    }
}
