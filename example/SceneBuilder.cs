/*
 * Builds the game's one scene in code and registers that builder with Host under scene index 0.
 * Build creates each object with the helpers below, adds components, and sets their public fields
 * or, through Set, their private serialized ones. A few shared objects, such as the
 * PlayerController, GameController, BlockGenerator, SoundManagement and the player's Center
 * transform, are made early and handed to many later components. Each clickable panel is recorded
 * in Buttons together with the call string its click makes. The start program looks up a typed
 * press in that list and only accepts it while the panel is active in the hierarchy.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the host's part of loading the game's one scene, level 0: creates the game objects, adds
/// the game's components and sets the fields a scene file would set. Art and sound are blank
/// placeholders. The start program and the tests build the scene with this same builder.
/// </summary>
public static class SceneBuilder
{
    /// <summary>
    /// Cars sit on layer 9, walls on 8 and obstacles on 11. Build switches off collisions between
    /// 11 and 8, so obstacle colliders pass through the walls while the cars on layer 9 still hit
    /// them.
    /// </summary>
    public const int CarLayer = 9, WallLayer = 8, ObstacleLayer = 11;
    /// <summary>
    /// Four lane positions along z, from the left edge (8) to the right edge (-8). Lanes 8 and 3
    /// lie between the left wall (z 9 to 11) and the middle wall (z -2 to 2), and -3 and -8 lie on
    /// the right side.
    /// </summary>
    public static readonly int[] Lanes = { 8, 3, -3, -8 };

    /// <summary>
    /// Stores Build as the builder for scene index 0. Nothing is built until that scene is loaded.
    /// </summary>
    public static void Register() => Host.RegisterScene(0, Build);

    // The buttons: each names its object and the one call, with its fixed argument, that its click
    // makes. The start program presses only these, and only while they are on screen.
    public static readonly List<(string call, GameObject button)> Buttons = new List<(string, GameObject)>();

    /// <summary>
    /// Records the pair and returns the same object, so a call can sit inside an assignment.
    /// Duplicate call strings are allowed and happen, for example GameController.Pause is on both
    /// the pause button and the resume button. A press then matches whichever entry with that call
    /// is currently on screen.
    /// </summary>
    static GameObject Button(GameObject go, string call)
    {
        Buttons.Add((call, go));
        return go;
    }

    // ---- small helpers ----

    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, bool active = true, string tag = null, int layer = 0)
    {
        // The object is parented before its position is set, and worldPositionStays is false, so
        // x, y and z are local to the parent. With no parent they are world coordinates. A tag is
        // only set when one is given, and the layer defaults to 0.
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        if (tag != null) go.tag = tag;
        go.layer = layer;
        // Deactivation comes last. Components added to the returned object afterwards stay asleep
        // until it is activated, which the prefab holder and the Meteorite rely on.
        if (!active) go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Generic wrapper over AddComponent. The new() constraint limits it to component types that
    /// have a parameterless constructor.
    /// </summary>
    static T Add<T>(GameObject go) where T : Component, new() => go.AddComponent<T>();

    // A serialized private field, as the scene file sets it.
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);

    /// <summary>
    /// Creates a child object carrying a TextMeshProUGUI. The text starts empty unless a value is
    /// given, and the object can be created inactive.
    /// </summary>
    static TextMeshProUGUI Text(string name, Transform parent, string text = "", bool active = true)
    {
        var t = Add<TextMeshProUGUI>(Obj(name, parent, active: active));
        t.text = text;
        return t;
    }

    /// <summary>
    /// The art and sound helpers that follow make blank placeholders that carry only a name, for
    /// example Mat("RoadDay") is a material named RoadDay.
    /// </summary>
    static Image Img(string name, Transform parent, bool active = true) => Add<Image>(Obj(name, parent, active: active));
    static RawImage Raw(string name, Transform parent, bool active = true) => Add<RawImage>(Obj(name, parent, active: active));
    static GameObject Panel(string name, Transform parent, bool active = true) => Obj(name, parent, active: active);
    static AudioClip Clip(string name) => new AudioClip(name);
    static Sprite Spr(string name) => new Sprite { name = name };
    static Material Mat(string name) => new Material(name);

    /// <summary>
    /// Names the clips prefix plus index from 0, so Clips("Engine", 2) gives Engine0 and Engine1. A
    /// count of 0 gives an empty array.
    /// </summary>
    static AudioClip[] Clips(string prefix, int count)
    {
        var clips = new AudioClip[count];
        for (int i = 0; i < count; i++) clips[i] = Clip(prefix + i);
        return clips;
    }

    /// <summary>
    /// Adds an AudioSource. Without a clip argument its clip stays null.
    /// </summary>
    static AudioSource Audio(GameObject go, AudioClip clip = null)
    {
        var a = Add<AudioSource>(go);
        a.clip = clip;
        return a;
    }

    static ParticleSystem Particles(string name, Transform parent, bool active = true) => Add<ParticleSystem>(Obj(name, parent, active: active));

    /// <summary>
    /// Size and center are in the object's local space, and center defaults to the origin. For the
    /// road, size x 200000 with center x 99000 spans x from -1000 to 199000.
    /// </summary>
    static BoxCollider Box(GameObject go, float sx, float sy, float sz, bool trigger = false, float cx = 0, float cy = 0, float cz = 0)
    {
        var b = Add<BoxCollider>(go);
        b.size = new Vector3(sx, sy, sz);
        b.center = new Vector3(cx, cy, cz);
        b.isTrigger = trigger;
        return b;
    }

    /// <summary>
    /// Sets whether the body is kinematic and whether gravity acts on it. Gravity is on unless the
    /// caller turns it off.
    /// </summary>
    static Rigidbody Body(GameObject go, bool kinematic, bool gravity = true)
    {
        var rb = Add<Rigidbody>(go);
        rb.isKinematic = kinematic;
        rb.useGravity = gravity;
        return rb;
    }

    /// <summary>
    /// Adds a child object named name with a MeshRenderer and a placeholder material of the same
    /// name. With sets the material without a separate statement.
    /// </summary>
    static MeshRenderer Mesh(string name, Transform parent) => Add<MeshRenderer>(Obj(name, parent)).With(m => m.material = Mat(name));

    /// <summary>
    /// Extension method that runs the setter on the object and returns that same object, so setup
    /// can be chained inside an expression.
    /// </summary>
    static T With<T>(this T obj, System.Action<T> set) { set(obj); return obj; }

    /// <summary>
    /// Makes count texts named prefix plus index, for example Texts("Quest", p, 3) gives Quest0 to
    /// Quest2.
    /// </summary>
    static TextMeshProUGUI[] Texts(string prefix, Transform parent, int count)
    {
        var a = new TextMeshProUGUI[count];
        for (int i = 0; i < count; i++) a[i] = Text(prefix + i, parent);
        return a;
    }

    // ---- the scene ----

    public static void Build()
    {
        // Buttons is static and outlives a build. Clearing it first keeps only the buttons of the
        // scene being built now.
        Buttons.Clear();
        // Done before any obstacle exists, so every pooled obstacle on layer 11 ignores the wall
        // colliders on layer 8.
        Physics.IgnoreLayerCollision(ObstacleLayer, WallLayer);

        // Scene references for the pooled obstacles, awake before any of them.
        var prefab = Add<Prefab>(Obj("Prefab"));
        // Prefabs sit under an inactive holder: never awake, never updated, not found by tag.
        var prefabs = Obj("Prefabs", active: false).transform;

        // The road, the walls along its edges and down the middle, the roadside.
        var road = Obj("Road", tag: "Road");
        // The road box is 0.76 high with center y 0.38, so it spans y 0 to 0.76. It is 22 wide,
        // covering z -11 to 11, which is exactly the outer span of the two side walls.
        Box(road, 200000, 0.76f, 22, cx: 99000, cy: 0.38f);
        // This renderer's material later becomes both mc.defRoad's material and the first entry of
        // mc.road_mat.
        var roadRenderer = Add<MeshRenderer>(road);
        roadRenderer.material = Mat("RoadDay");
        var roadAnimator = Add<Animator>(road);
        foreach (var (name, z, width) in new[] { ("WallLeft", 10f, 2f), ("WallMiddle", 0f, 4f), ("WallRight", -10f, 2f) })
            Box(Obj(name, z: z, tag: "Wall", layer: WallLayer), 200000, 3, width, cx: 99000, cy: 1.5f);

        // Lights and sky.
        var sun = Add<Light>(Obj("Directional Light"));
        // The head lights and point lights start inactive and are passed to GameController near
        // the end of Build.
        var headLight1 = Add<Light>(Obj("HeadLight1", active: false));
        var headLight2 = Add<Light>(Obj("HeadLight2", active: false));
        var pointLight = Add<Light>(Obj("PointLight", active: false));
        var pointLight2 = Add<Light>(Obj("PointLight2", active: false));
        // The SpotLight object carries both a SpotLightController and a Light.
        Add<SpotLightController>(Obj("SpotLight")).gameObject.AddComponent<Light>();

        // The player: the pinned point that moves along x, and the two cars.
        var playerGo = Obj("Player", x: -17);
        // The controller starts disabled, and nothing in Build enables it.
        var pc = Add<PlayerController>(playerGo);
        pc.enabled = false;
        // Both ends of the tween are the start point and it is disabled, so until its ends are
        // changed it can only hold the player at x -17.
        var playerTween = Add<TweenPosition>(playerGo);
        playerTween.from = playerTween.to = new Vector3(-17, 0, 0);
        playerTween.enabled = false;
        // Center sits at the player's origin and is the transform that the generators, camera,
        // milestones and dash boards all follow.
        var center = Obj("Center", playerGo.transform, tag: "Center");
        var pinned = Add<PinnedLocation>(center);
        // A body without gravity, with y, z and rotation frozen, so it can move only along x.
        pinned.rb = Body(center, false, false);
        pinned.rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
        pinned.pc = pc;
        // Behind the cars, across the road: it clears the coins and boxes they pass.
        Box(center, 2, 3, 20, true, cx: -6, cy: 1.5f);
        pc.pinnedPos = center.transform;
        prefab.pc = pc;
        prefab.player = center.transform;

        var gcGo = Obj("GameController", tag: "GameController");
        var gc = Add<GameController>(gcGo);
        var sm = Add<SoundManagement>(gcGo);
        // The BlockGenerator object is a child of GameController, and the menu later gets this
        // object as mc.blockGenerator.
        var bgGo = Obj("BlockGenerator", gcGo.transform);
        var bg = Add<BlockGenerator>(bgGo);
        prefab.gc = gc;
        prefab.bg = bg;

        var carClips = Clips("Engine", 2);
        // One tuple per side, index 0 left and index 1 right, holding what PlayerController,
        // ChooseCar and GameController are given after the loop.
        var cars = new (CollideDetection cd, Rigidbody rb, BoxCollider box, GameObject holder, Animator anim, GameObject[] models)[2];
        for (int side = 0; side < 2; side++)
        {
            string s = side == 0 ? "Left" : "Right";
            // Each car is a child of Player at height 1.26. The left car sits at z 6.3, between
            // lanes 8 and 3, and the right car at -6.3. Its tag is LeftPlayer or RightPlayer.
            var car = Obj(s + "Car", playerGo.transform, 0, 1.26f, side == 0 ? 6.3f : -6.3f, tag: s + "Player", layer: CarLayer);
            var rb = Body(car, false);
            // Only rotation about y stays free, so the car can turn but not tip over.
            rb.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
            var box = Box(car, 4, 1, 2);
            var cd = Add<CollideDetection>(car);
            cd.sm = sm; cd.pc = pc; cd.bg = bg; cd.gc = gc; cd.rb = rb;
            // The holder carries the animator and nine car models, Car0 to Car8. All of them start
            // inactive, so no model shows until one is activated.
            var carsHolder = Obj(s + "Cars", car.transform);
            var anim = Add<Animator>(carsHolder);
            var models = new GameObject[9];
            for (int i = 0; i < models.Length; i++)
            {
                models[i] = Obj("Car" + i, carsHolder.transform, active: false);
                Mesh("Body", models[i].transform);
                Mesh("Wheels", models[i].transform);
            }
            cars[side] = (cd, rb, box, carsHolder, anim, models);
        }
        var (left, right) = (cars[0], cars[1]);
        pc.rbLeft = left.rb; pc.rbRight = right.rb;
        pc.L_BoxCollider = left.box; pc.R_BoxCollider = right.box;
        pc.leftCarsHolder = left.holder; pc.rightCarsHolder = right.holder;
        pc.sm = sm; pc.bg = bg; pc.gc = gc;
        // The two smoke pairs start inactive, while the dash particles are active from the start.
        pc.L_smoke = Particles("L_Smoke", left.rb.transform, false);
        pc.R_smoke = Particles("R_Smoke", right.rb.transform, false);
        pc.L_smoke2 = Particles("L_Smoke2", left.rb.transform, false);
        pc.R_smoke2 = Particles("R_Smoke2", right.rb.transform, false);
        pc.L_Dash = Particles("L_Dash", left.rb.transform);
        pc.R_Dash = Particles("R_Dash", right.rb.transform);
        pc.L_Dash2 = Particles("L_Dash2", left.rb.transform);
        pc.R_Dash2 = Particles("R_Dash2", right.rb.transform);
        // BlowFX is under the inactive Prefabs holder, so it serves as a template rather than a
        // live effect.
        pc.blowFX = Particles("BlowFX", prefabs);
        Add<DestroyByDistance>(pc.blowFX.gameObject);
        var smokePrefab = Obj("Smoke", prefabs);
        Add<DestroyBySecond>(smokePrefab);
        Add<MeshRenderer>(smokePrefab).material = Mat("Smoke");
        // Only the left car gets an exhaust, 2 units behind it, and it spawns the Smoke template
        // kept under Prefabs.
        var exhaust = Add<SmokeEffect>(Obj("Exhaust", left.rb.transform, -2, 0, 0));
        exhaust.smoke = smokePrefab;

        // The camera: menu view first; MenuController.Mode sets the road view its tweens go to.
        var camGo = Obj("Main Camera", x: -40, y: 12, z: 18, tag: "MainCamera");
        camGo.transform.eulerAngles = new Vector3(20, 120, 0);
        var cam = Add<Camera>(camGo);
        var camTp = Add<TweenPosition>(camGo);
        // Each tween's start is taken from the camera's menu pose at this moment, so this must
        // stay after the position and rotation above are set.
        camTp.from = camGo.transform.localPosition;
        camTp.enabled = false;
        var camTr = Add<TweenRotation>(camGo);
        camTr.from = camGo.transform.localEulerAngles;
        camTr.enabled = false;
        var follow = Add<CameraFollow>(camGo);
        follow.target = center.transform;
        var sky = Add<Skybox>(camGo);
        // The sky mode has its own AudioSource on the camera, and its countdown text is attached
        // later from the HUD.
        var eits = Add<EyeInTheSkyMode>(camGo);
        eits.audio = Audio(camGo);
        eits.beep = Clip("Beep");
        eits.pc = pc;

        // Sound.
        var musicGo = Obj("Music");
        // The music source starts on clip index 7 (Music7). Music gets all 15 clips.
        var musicClips = Clips("Music", 15);
        Audio(musicGo, musicClips[7]);
        var music = Add<Music>(musicGo);
        music.clips = musicClips;
        var sfxGo = Obj("OtherSFX");
        Audio(sfxGo, Clip("Click"));
        Add<OtherSFXPlayer>(sfxGo).sfx = Clips("Sfx", 7);
        var services = Obj("Services");
        // Settings lives on the Services object, and SoundManagement gets it a few lines below.
        var settings = Add<Settings>(services);
        // The four effect sources are children of the GameController object.
        sm.player = Audio(Obj("PlayerSound", gcGo.transform), Clip("Engine"));
        sm.item = Audio(Obj("ItemSound", gcGo.transform));
        sm.gasCan = Audio(Obj("GasCanSound", gcGo.transform));
        sm.block = Audio(Obj("BlockSound", gcGo.transform));
        // GetComponent returns the AudioSource added to the Music object above, so SoundManagement
        // and Music share one source.
        sm.music = musicGo.GetComponent<AudioSource>();
        sm.clips = Clips("Sound", 11);
        sm.gc = gc;
        sm.settings = settings;

        // Services: ads, store, analytics, social, log, quests.
        var extension = Add<Extension>(services);
        Add<Log>(services);
        var ads = Add<UnityAds>(services);
        Add<AdsManager>(services);
        Add<Purchaser>(services);
        Add<FireBaseManager>(services);
        Add<FBManager>(services);
        Add<ConnectionChecker>(services);
        Add<FPSCounter>(services);
        var bulletTime = Add<BulletTime>(services);

        // ---- the in-game UI ----
        var canvas = Obj("Canvas").transform;
        var title = Panel("Title", canvas);
        var mainCanvas = Panel("GameCanvas", canvas);
        var hud = Panel("HUD", mainCanvas.transform);
        var distanceMeter = Text("DistanceMeter", hud.transform, "0m");
        var topText = Text("Top", hud.transform);
        var coinText = Text("CoinText", hud.transform, "0");
        // The pause panel is kept as topPanel and later handed to GameController.
        var topPanel = Button(Panel("PauseButton", hud.transform), "GameController.Pause");
        // The two screen halves stand for touches. Pressing them calls PlayerController.LeftDown
        // or RightDown.
        Button(Panel("LeftHalf", hud.transform), "PlayerController.LeftDown");
        Button(Panel("RightHalf", hud.transform), "PlayerController.RightDown");
        var clockGo = Panel("SpeedClock", hud.transform);
        Img("Dial", clockGo.transform);
        var clock = Add<SpeedClock>(clockGo);
        clock.handle = Img("Needle", clockGo.transform).transform;
        clock.speedText = Text("Speed", clockGo.transform);
        clock.pc = pc;
        eits.timer = Text("Countdown", hud.transform);
        // BulletTime gets the object of its skip text, not the text component itself.
        bulletTime.touchText = Text("TouchToSkip", hud.transform, "Touch to skip").gameObject;

        // The pause screen starts inactive. Its resume button makes the same call as the pause
        // button on the HUD.
        var pause = Panel("PauseScene", mainCanvas.transform, false);
        Text("Paused", pause.transform, "PAUSED");
        Button(Panel("ResumeButton", pause.transform), "GameController.Pause");

        // The result screen starts inactive, so its buttons cannot be pressed until something
        // activates it, because a press requires the panel to be active in the hierarchy.
        var result = Panel("ResultScene", mainCanvas.transform, false);
        var resultDistance = Text("ResultDistance", result.transform);
        var resultTop = Text("ResultTop", result.transform);
        var resultDistance2 = Text("ResultDistance2", result.transform);
        var resultTop2 = Text("ResultTop2", result.transform);
        var earned = Text("EarnedCoin", result.transform);
        var coinIcon = Img("CoinIcon", result.transform);
        var continuePanel = Panel("ContinuePanel", result.transform);
        Text("ContinueLabel", continuePanel.transform, "Watch an ad to continue");
        // A call string may carry one fixed argument after a space. The start program splits at
        // the first space and converts "Continue" to the method's parameter type.
        Button(Panel("ContinueButton", continuePanel.transform), "Extension.ShowRewardedVideoAd Continue");
        Button(Panel("UnityAdsContinueButton", continuePanel.transform), "UnityAds.ShowRewardedAd Continue");
        // ShowResult reads these two before it shows the result, so they hang on the HUD a screen
        // aside: the HUD's move aside at the result brings them on screen.
        var doubleCoin = Obj("DoubleCoinPanel", hud.transform, x: -10000);
        Img("Multiply", doubleCoin.transform);
        Text("DoubleCoinLabel", doubleCoin.transform, "Watch an ad to multiply your coins");
        Button(Panel("DoubleButton", doubleCoin.transform), "Extension.ShowRewardedVideoAd Double");
        Button(Panel("UnityAdsDoubleButton", doubleCoin.transform), "UnityAds.ShowRewardedAd Double");
        // Unlike the double coin panel, the notify panel is also inactive.
        var notify = Obj("NotifyPanel", hud.transform, x: -10000, active: false);
        Text("NotifyText", notify.transform);
        var restart = Button(Panel("RestartButton", result.transform), "GameController.Restart");
        Button(Panel("HomeButton", result.transform), "GameController.ToHome");
        var gameModes = Panel("GameModes", result.transform);
        // Six mode badges, all inactive.
        for (int i = 0; i < 6; i++) Panel("ModeBadge" + i, gameModes.transform, false);

        var questPanel = Panel("QuestPanel", canvas, false);
        // Quest is added to the Services object but shows its three texts, Quest0 to Quest2, on
        // its own inactive panel.
        var quest = Add<Quest>(services);
        quest.panel = questPanel;
        quest.texts = Texts("Quest", questPanel.transform, 3);

        // The coin counter sits 870 up on the canvas and the notification 700 to the left.
        var coinPanel = Obj("CurrentCoin", canvas, y: 870);
        Add<ShowCurrentCoin>(coinPanel).currentCoin = Text("CurrentCoinText", coinPanel.transform);
        var notification = Obj("Notification", canvas, x: -700);
        Img("Bg", notification.transform);
        Img("Icon", notification.transform);
        Text("Message", notification.transform);
        Add<Notification>(notification);

        var dialogGo = Panel("MessageDialog", canvas);
        var dialog = Add<MessageDialog>(dialogGo);
        dialog.bg = Img("DialogBg", dialogGo.transform);
        dialog.message = Text("DialogText", dialogGo.transform);
        // Button returns the panel, so the dialog's close button is the same object that is
        // registered for MessageDialog.Close.
        dialog.closeBtn = Button(Panel("CloseButton", dialogGo.transform), "MessageDialog.Close");

        // The waiting scene that fades out: images, then the six mode images.
        var waiting = Panel("WaitingScene", canvas);
        Img("Fade", waiting.transform);
        Img("Logo", waiting.transform);
        var modes = Panel("ModeImages", waiting.transform);
        for (int i = 0; i < 6; i++) Img("ModeImage" + i, modes.transform);
        // FadeScene's light is a new root object, not a child of the waiting scene.
        Add<FadeScene>(waiting).light = Obj("FadeLight");

        // ---- the menu ----
        var menuGo = Obj("Menu", canvas);
        // Four menu components share one object, and their references are filled in further down.
        var mc = Add<MenuController>(menuGo);
        var gms = Add<GameModeSelector>(menuGo);
        var cc = Add<ChooseCar>(menuGo);
        var store = Add<Store>(menuGo);
        var holder = Panel("MainMenu", menuGo.transform);
        var menuAnimator = Add<Animator>(holder);
        mc.coin = Text("MenuCoin", holder.transform);
        mc.top = Text("MenuTop", holder.transform);
        Button(Panel("StartButton", holder.transform), "MenuController.StartGame");
        Button(Panel("ModesButton", holder.transform), "GameModeSelector.Active");
        Button(Panel("CarsButton", holder.transform), "ChooseCar.Init");
        Button(Panel("MapsButton", holder.transform), "MapSelector.Open");
        Button(Panel("InviteButton", holder.transform), "Extension.Invite");
        Button(Panel("NewQuestsButton", holder.transform), "Extension.ShowRewardedVideoAd Quest");
        var moreCoin = Button(Panel("MoreCoinButton", holder.transform), "Store.Active");
        // The coin button's scale tween starts disabled, and OnEnableMenu is given it together
        // with the free coin button.
        var moreCoinTween = Add<TweenScale>(moreCoin);
        moreCoinTween.enabled = false;
        // Created inactive, so this button cannot be pressed until something activates it.
        var freeCoin = Button(Panel("FreeCoinButton", holder.transform, false), "Extension.ShowRewardedVideoAd Reward");
        Text("FreeCoinLabel", freeCoin.transform, "Free coins");
        var onEnableMenu = Add<OnEnableMenu>(holder);
        onEnableMenu.addCoin_ts = moreCoinTween;
        onEnableMenu.freeGift_Btn = freeCoin;
        // The Bird object carries a HAHA component and a Rigidbody2D.
        Add<HAHA>(Obj("Bird", holder.transform)).gameObject.AddComponent<Rigidbody2D>();
        var titles = Panel("Titles", holder.transform);
        var tm = Add<TitleManager>(titles);
        // The six titles are read back by child index. This only works because Titles has no other
        // children, so child i is Title i.
        tm.titles = new GameObject[6];
        string[] modeNames = { "INFINITY", "FURY", "DARK", "EYE IN THE SKY", "INVISIBLE", "THIS IS THE END" };
        for (int i = 0; i < 6; i++) Text("Title" + i, titles.transform, modeNames[i] + " MODE");
        for (int i = 0; i < 6; i++) tm.titles[i] = titles.transform.GetChild(i).gameObject;

        // Every screen under Misc starts inactive, so none of their buttons can be pressed at
        // first.
        var misc = Panel("Misc", menuGo.transform);
        var carsScreen = Panel("CarsScreen", misc.transform, false);
        var mapPanel = Panel("MapPanel", misc.transform, false);
        var modeSelector = Panel("ModeSelector", misc.transform, false);
        Panel("SettingsPanel", misc.transform, false);
        var storePanel = Panel("StorePanel", misc.transform, false);
        var giftGo = Panel("GiftPanel", misc.transform, false);
        Text("CarsLabel", carsScreen.transform, "Choose a car");
        Button(Panel("NextCar", carsScreen.transform), "ChooseCar.Next");
        Button(Panel("PreviousCar", carsScreen.transform), "ChooseCar.Previous");
        Button(Panel("CloseCars", carsScreen.transform), "ChooseCar.Close");
        Text("MapsLabel", mapPanel.transform, "Maps");
        Button(Panel("CloseMaps", mapPanel.transform), "MapSelector.Close");
        Text("ModesLabel", modeSelector.transform, "Choose a mode");
        Button(Panel("NextPage", modeSelector.transform), "ScrollSnapRect.NextScreen");
        Button(Panel("PreviousPage", modeSelector.transform), "ScrollSnapRect.PreviousScreen");
        Button(Panel("CloseModes", modeSelector.transform), "GameModeSelector.Close");
        Text("StoreLabel", storePanel.transform, "Store");
        // Five ids, one for each mode after the first. INFINITY, mode 0, has no id.
        string[] modeIds = { "fury", "dark", "eye", "invisible", "end" };
        // Nine store buttons: four fixed ids plus five mode ids, each calling Extension.Purchase
        // with its id, for example "Extension.Purchase rr_fury_mode".
        foreach (var id in new[] { "rr_2000coins", "rr_5000coins", "rr_15000coins", "rr_remove_ads" }.Concat(modeIds.Select(m => "rr_" + m + "_mode")))
            Button(Panel(id, storePanel.transform), "Extension.Purchase " + id);
        Button(Panel("FreeCoinAdButton", storePanel.transform), "Extension.ShowRewardedVideoAd FreeCoin");
        Button(Panel("CloseStore", storePanel.transform), "Store.Close");
        Text("GiftLabel", giftGo.transform, "A gift! Open it");

        var confirmQuit = Panel("ConfirmQuitDialog", canvas, false);
        Text("QuitText", confirmQuit.transform, "Quit the game?");
        Button(Panel("CancelButton", confirmQuit.transform), "MenuController.CancelQuit");
        Button(Panel("QuitButton", confirmQuit.transform), "MenuController.Quit");
        var rate = Panel("RatePanel", canvas, false);
        Text("RateText", rate.transform, "Rate us!");
        Button(Panel("RateButton", rate.transform), "Extension.RateGame");
        Add<PopUpAnimation>(rate);
        // An inactive object holding one particle system, handed to the menu as dustPS.
        var dust = Obj("DustPS", active: false);
        Add<ParticleSystem>(dust);

        mc.gc = gc; mc.bg = bg;
        mc.waitingScene = waiting;
        mc.confirmQuitDialog = confirmQuit;
        mc.modeSelector = modeSelector;
        mc.freeCoin = freeCoin;
        mc.questPanel = questPanel;
        mc.giftPanel = giftGo;
        mc.blockGenerator = bgGo;
        mc.messageDialog = dialogGo;
        mc.moreCoin_Btn = moreCoin;
        mc.dustPS = dust;
        mc.ratePanel = rate;
        mc.themeMusic = music;
        mc.holder = holder;
        mc.misc = misc;
        mc.eitsm = eits;
        mc.tr = camTr;
        mc.tp = camTp;
        mc.mainMenu_Animator = menuAnimator;
        mc.defRoad = roadRenderer;
        // Index 0 is the day road material already on the road renderer, and index 1 is a red one.
        mc.road_mat = new[] { roadRenderer.material, Mat("RoadRed") };
        mc.car_mat = new MeshRenderer[0];

        // New mode pop-up: shrinks in from scale 3.
        var popGo = Panel("NewModePopUp", canvas);
        // Set before PopUpAnimation2 is added.
        popGo.transform.localScale = new Vector3(3, 3, 3);
        var pop = Add<PopUpAnimation2>(popGo);
        // Each label is inactive and reads "New mode unlocked: " plus the name in capitals, for
        // example "FURY".
        GameObject NewMode(string name) => Text(name, popGo.transform, "New mode unlocked: " + name.ToUpper(), false).gameObject;
        pop.fury = NewMode("Fury");
        pop.dark = NewMode("Dark");
        pop.eye = NewMode("Eye");
        pop.invisible = NewMode("Invisible");
        pop.tite = NewMode("Tite");
        pop.images = new[] { Raw("PopUpBg", popGo.transform) };
        pop.gms = gms;
        // The menu gets the same five objects as the pop-up.
        mc.newModePanel1 = pop.fury; mc.newModePanel2 = pop.dark; mc.newModePanel3 = pop.eye;
        mc.newModePanel4 = pop.invisible; mc.newModePanel5 = pop.tite;

        // Mode selector: six pages of mode panels.
        var pages = Panel("Pages", modeSelector.transform);
        // The snapping scroller is on the mode selector itself, and its container is the Pages
        // object holding six pages.
        var ssr = Add<ScrollSnapRect>(modeSelector);
        ssr.container = pages.transform;
        // All arrays hold six entries, one per page, except purchase, which holds five because
        // page 0 has no buy button.
        gms.isUnlockImage = new RawImage[6];
        gms.requirement = new TextMeshProUGUI[6];
        gms.energy = new TextMeshProUGUI[6];
        gms.unlockToPlay = new GameObject[6];
        gms.purchase = new GameObject[5];
        gms.modePanels = new GameObject[6];
        gms.certificate = new GameObject[6];
        gms.topDistance = new TextMeshProUGUI[6];
        for (int i = 0; i < 6; i++)
        {
            var page = Panel("ModePanel" + i, pages.transform);
            gms.modePanels[i] = page;
            gms.isUnlockImage[i] = Raw("Lock" + i, page.transform);
            gms.requirement[i] = Text("Requirement" + i, page.transform);
            gms.energy[i] = Text("Energy" + i, page.transform, active: false);
            gms.unlockToPlay[i] = Panel("UnlockToPlay" + i, page.transform, false);
            // All six pages share these two call strings, so a press reaches the method without
            // saying which page's button it came from.
            Button(Panel("UnlockByCoin" + i, gms.unlockToPlay[i].transform), "GameModeSelector.UnlockModeByCoin");
            Button(Panel("UnlockByAd" + i, gms.unlockToPlay[i].transform), "Extension.ShowRewardedVideoAd Unlock");
            gms.certificate[i] = Panel("Certificate" + i, page.transform, false);
            gms.topDistance[i] = Text("ModeTop" + i, page.transform);
            if (i > 0)
            {
                // Page i gets the id at i - 1. For example, page 1 uses modeIds[0], "fury", and
                // calls "Extension.Purchase rr_fury_mode".
                gms.purchase[i - 1] = Button(Panel("Buy" + i, page.transform), "Extension.Purchase rr_" + modeIds[i - 1] + "_mode");
                // The bounce: from a larger scale back to its own.
                Add<TweenScale>(gms.purchase[i - 1]).With(t => { t.from = new Vector3(1.3f, 1.3f, 1.3f); t.duration = 0.3f; t.enabled = false; });
            }
        }
        var playButton = Button(Panel("PlayButton", modeSelector.transform), "GameModeSelector.Select");
        gms.unlockSprite = Spr("Unlock");
        gms.selectSprite = Spr("Select");
        // The play button starts with the select sprite. The unlock sprite is kept in
        // GameModeSelector for later use.
        Add<Image>(playButton).sprite = gms.selectSprite;
        gms.playButton = playButton;
        gms.modeSelector = modeSelector;
        gms.menu = holder;
        gms.ssr = ssr;
        gms.mc = mc;
        gms.gc = gc;
        gms.tm = tm;

        // Car picker.
        cc.mc = mc; cc.gms = gms;
        cc.holder = holder;
        cc.carsHolder = carsScreen;
        cc.unlocked = Spr("Unlocked"); cc.locked = Spr("Locked");
        cc.value = Text("CarPrice", carsScreen.transform);
        // The coin icon is a child of the price text, not of the cars screen.
        Img("CoinIcon", cc.value.transform);
        cc.coin = Text("CarsCoin", carsScreen.transform);
        cc.selectButton = Img("SelectButton", carsScreen.transform);
        // The select button is an Image object that is also registered as a button for
        // ChooseCar.Select.
        Button(cc.selectButton.gameObject, "ChooseCar.Select");
        // The picker gets the same animators and the nine models of each car made in the car loop.
        cc.L_Animator = left.anim; cc.R_Animator = right.anim;
        cc.L_cars = left.models; cc.R_cars = right.models;
        store.holder = storePanel;

        // Gifts.
        var giftAnim = Add<GiftAnimation>(giftGo);
        giftAnim.gift = Button(Panel("Gift", giftGo.transform), "GiftAnimation.Get");
        // The gift's tween runs from the origin to 20 units up.
        Add<TweenPosition>(giftAnim.gift).With(t => { t.from = Vector3.zero; t.to = new Vector3(0, 20, 0); });
        giftAnim.shadow = Panel("Shadow", giftGo.transform);
        giftAnim.bg = Raw("GiftBg", giftGo.transform).gameObject;
        giftAnim.misc = misc;
        giftAnim.ps = Particles("GiftCoins", giftGo.transform);
        giftAnim.flash = Raw("Flash", giftGo.transform, false);
        giftAnim.mc = mc;
        giftAnim.sfx = Audio(giftGo);
        giftAnim.amount = Text("GiftAmount", giftGo.transform, active: false);
        giftAnim.clips = Clips("Gift", 2);
        var gift = Add<Gift>(Obj("TimedGift", canvas));
        gift.mc = mc; gift.sm = sm; gift.giftPanel = giftGo;
        // Reflection writes the private waitingTime field. The value is boxed as an int, so
        // SetValue only succeeds if that field takes an int.
        Set(gift, "waitingTime", 60);

        // Extension and UnityAds share the GameController and MenuController references.
        extension.gift = giftAnim; extension.gc = gc; extension.mc = mc;
        ads.gc = gc; ads.mc = mc;

        // Maps: the menu scenery and the roadside blocks for each.
        var scenery = Obj("MenuScenery");
        var ms = Add<MenuScenary>(scenery);
        ms.scenes = new GameObject[4];
        string[] mapNames = { "Forest", "Beach", "Desert", "City" };
        // Four map scenes, Forest, Beach, Desert and City, all starting inactive.
        for (int i = 0; i < 4; i++) ms.scenes[i] = Obj(mapNames[i] + "Scene", scenery.transform, active: false);
        // At z 16 the roadside lies beyond the left wall, whose outer edge is at z 11.
        var sideway = Obj("SideWay", z: 16);
        var swg = Add<SideWayGenerator>(sideway);
        swg.player = center.transform;
        // Six inactive blocks per map, 24 in total, each under SideWay with a Destroy component
        // and a Trees mesh.
        GameObject[] Roadside(string map)
        {
            var blocks = new GameObject[6];
            for (int i = 0; i < blocks.Length; i++)
            {
                blocks[i] = Obj(map + "Block" + i, sideway.transform, active: false);
                Add<Destroy>(blocks[i]);
                Mesh("Trees", blocks[i].transform);
            }
            return blocks;
        }
        swg.blocks_Forest = Roadside("Forest");
        swg.blocks_Beach = Roadside("Beach");
        swg.blocks_Desert = Roadside("Desert");
        swg.blocks_City = Roadside("City");
        var mapSelector = Add<MapSelector>(Obj("MapSelector", canvas));
        mapSelector.mapPanel = mapPanel;
        mapSelector.detail = Panel("MapDetail", mapPanel.transform);
        mapSelector.menu = holder;
        // One price text per map, MapPrice0 to MapPrice3.
        mapSelector.require = Texts("MapPrice", mapPanel.transform, 4);
        mapSelector.swg = swg;
        mapSelector.ms = ms;
        mapSelector.cont = Add<Container>(Panel("MapList", mapPanel.transform));
        // Map buttons call MapSelector.Purchase with 0 to 3, and the argument is converted to the
        // method's parameter type on a press.
        for (int i = 0; i < 4; i++) Button(Panel("Map" + i, mapSelector.cont.transform), "MapSelector.Purchase " + i);
        // The map selector shows its coins in the same text as the menu.
        mapSelector.currentCoin = mc.coin;

        // Along the road: the top marker, milestones, the crowd, the boost boards, the bonus coins.
        var topMarker = Obj("TopDistance");
        var topDistance = Add<TopDistance>(topMarker);
        // The sign hangs 8 units above the record marker, and GameModeSelector gets the marker as
        // record.
        topDistance.top = Add<TextMeshPro>(Obj("TopSign", topMarker.transform, y: 8));
        topDistance.audioCrowd = Audio(topMarker, Clip("Crowd"));
        gms.record = topDistance;
        var mileGo = Obj("MileStone");
        Add<TextMeshPro>(Obj("MileSign", mileGo.transform)).color = Color.black;
        var mile = Add<MileStone>(mileGo);
        mile.player = center.transform; mile.top = topMarker.transform; mile.pc = pc;
        // The crowd stands at x 3000 along the road.
        Add<CrowdController>(Obj("Crowd", x: 3000));
        var dashGo = Obj("DashBoard");
        var dash = Add<DashBoard>(dashGo);
        dash.gc = gc; dash.player = center.transform;
        var boardHolder = Obj("Boards", dashGo.transform);
        string[] boardTags = { "NitroGreen", "NitroYellow", "NitroRed", "SlowDown" };
        dash.boards = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            // Each board carries the same tag as its name's prefix. All are inactive and have a
            // trigger 20 deep, reaching from wall center to wall center.
            dash.boards[i] = Obj(boardTags[i] + "Board", boardHolder.transform, active: false, tag: boardTags[i]);
            Box(dash.boards[i], 3, 1, 20, true);
        }
        var coinGenGo = Obj("CoinGenerator");
        // Fifty bonus coins with trigger boxes, tagged Coin-2, all created at the CoinGenerator's
        // origin.
        for (int i = 0; i < 50; i++) Box(Obj("BonusCoin" + i, coinGenGo.transform, tag: "Coin-2"), 1, 1, 1, true);
        Add<CoinGenerator>(coinGenGo);

        // ---- obstacles, pools and prefabs ----
        var carsPool = Obj("CarsPool");
        var blocksPool = Obj("BlocksPool");
        var itemsPool = Obj("ItemsPool");
        var blocks2Pool = Obj("Blocks2Pool");
        bg.player = center.transform; bg.pc = pc;
        bg.cars_Pool = carsPool; bg.blocks_Pool = blocksPool; bg.items_Pool = itemsPool; bg.blocks2_Pool = blocks2Pool;

        // One blow effect template under Prefabs, shared by every obstacle built with audio.
        var blowPrefab = Particles("Blow", prefabs);
        // Builds a template under the inactive Prefabs holder on the obstacle layer, tagged Block.
        // Its private moveSpeed is set by reflection and boxed as a float, so that field must take
        // a float. The body is kinematic with gravity on.
        AIController2 Obstacle(string name, float length, float speed, bool withAudio)
        {
            var go = Obj(name, prefabs, tag: "Block", layer: ObstacleLayer);
            var ai = Add<AIController2>(go);
            Set(ai, "moveSpeed", speed);
            ai.rb = Body(go, true);
            // A car's weight: the dash's push throws it a hop, and it explodes as it lands.
            ai.rb.mass = 10;
            // The box is length units along x, 1 high and 2 across.
            ai.bc = Box(go, length, 1, 2);
            // Only the moving cars get the pass and impact sounds and the blow effect.
            if (withAudio)
            {
                ai.audio = Audio(go);
                ai.byPassSFX = Clips(name + "Pass", 2);
                ai.impact1 = Clip("Impact1");
                ai.impact2 = Clip("Impact2");
                ai.blowFX = blowPrefab;
            }
            Mesh("Body", go.transform);
            return ai;
        }
        bg.prefabCar = new List<GameObject>();
        // Car1 to Car5 take these speeds in order, so i = 0 gives Car1 at 18. Car10 is added after
        // them as a long car (8) at speed 12, for six car prefabs in all.
        float[] carSpeeds = { 18, 22, 25, 20, 15 };
        for (int i = 0; i < carSpeeds.Length; i++)
            bg.prefabCar.Add(Obstacle("Car" + (i + 1), 4, carSpeeds[i], true).gameObject);
        bg.prefabCar.Add(Obstacle("Car10", 8, 12, true).gameObject);
        // The blocks do not move (speed 0) and have no sound. Block1 and Block3 are 2 long and
        // Block2 is 6 long.
        bg.prefabBlock = new List<GameObject>
        {
            Obstacle("Block1", 2, 0, false).gameObject,
            Obstacle("Block2", 6, 0, false).gameObject,
            Obstacle("Block3", 2, 0, false).gameObject,
        };
        // Block4 has no AIController2, and its 6 units run across the road along z instead of
        // along x.
        var block4 = Obj("Block4", prefabs, tag: "Block", layer: ObstacleLayer);
        Box(block4, 2, 1, 6);
        Add<DisableByDistance>(block4);
        Mesh("Body", block4.transform);
        bg.prefabBlock.Add(block4);

        // Mode 5: meteorite, broken car, falling building, a crossing, falling trees.
        // Saved inactive: a clone first wakes when the generator places it.
        var meteorite = Obj("Meteorite", prefabs, active: false, tag: "Block", layer: ObstacleLayer);
        Box(meteorite, 3, 2, 2);
        Audio(meteorite);
        var mctl = Add<MeteoriteController>(meteorite);
        mctl.warning = Obj("Warning", meteorite.transform).transform;
        mctl.dirt = Particles("Dirt", meteorite.transform);
        mctl.fire = Particles("Fire", meteorite.transform);
        mctl.hitSFX = Clip("MeteoriteHit");
        Mesh("Rock", meteorite.transform);
        var broken = Obj("BrokenCar", prefabs, tag: "Block", layer: ObstacleLayer);
        Box(broken, 4, 1, 2);
        var bctl = Add<BrokenCarController>(broken);
        bctl.audio = Audio(broken);
        bctl.car = Obj("Wreck", broken.transform).transform;
        Mesh("Body", bctl.car);
        bctl.meteorite = Obj("Rock", broken.transform).transform;
        bctl.dirt = Particles("Dirt", broken.transform);
        bctl.fire = Particles("Fire", broken.transform);
        bctl.hitSFX = Clip("CarCrushed");
        var building = Obj("Building", prefabs, tag: "Block", layer: ObstacleLayer);
        // The collider's center is 9.5 units off the building's origin along z.
        Box(building, 6, 2, 3, cy: 0, cz: -9.5f);
        Audio(building);
        var bld = Add<BuildingController>(building);
        bld.building = Obj("Tower", building.transform).transform;
        Mesh("Walls", bld.building);
        bld.dirt = Particles("Dirt", building.transform);
        bld.hitSFX = Clip("BuildingFall");
        // The crossing is a holder, and its Person child is the obstacle, with a tag, layer and
        // non-kinematic body.
        var crossing = Obj("Crossing", prefabs);
        Add<DisableByDistance>(crossing);
        var person = Obj("Person", crossing.transform, tag: "Block", layer: ObstacleLayer);
        var people = Add<PeopleController>(person);
        people.rb = Body(person, false);
        people.bc = Box(person, 1, 1.5f, 1);
        Mesh("Body", person.transform);
        var trees = Obj("Trees", prefabs);
        Add<DisableByDistance>(trees);
        var tree = Obj("Tree", trees.transform, tag: "Block", layer: ObstacleLayer);
        Body(tree, false);
        Box(tree, 1, 2, 1);
        Add<FallingTree>(tree);
        Mesh("Leaves", tree.transform);
        // The five mode 5 templates, in the order named above.
        bg.prefabBlock2 = new List<GameObject> { meteorite, broken, building, crossing, trees };

        var coinPrefab = Obj("Coin", prefabs, tag: "Coin-2");
        Box(coinPrefab, 1, 1, 1, true);
        // The coin template carries the same Coin-2 tag as the bonus coins.
        bg.coin = coinPrefab;

        // Items: ready children of the items pool, far off until the generator places them.
        var boxCoin = Obj("BoxCoin", prefabs);
        // One coin template and two particle templates shared by all three wooden boxes.
        Body(boxCoin, false);
        var boxBlow = Particles("BoxBlow", prefabs);
        var boxCoins = Particles("BoxCoins", prefabs);
        for (int i = 0; i < 3; i++)
        {
            // Each box sits at x -1000 inside the items pool, with a trigger and a kinematic body
            // without gravity.
            var woodenBox = Obj("WoodenBox" + i, itemsPool.transform, -1000, tag: "WoodenBox");
            Box(woodenBox, 2, 1, 2, true);
            var wb = Add<WoodenCoinBoxController>(woodenBox);
            wb.rb = Body(woodenBox, true, false);
            wb.sm = sm; wb.bg = bg; wb.coin = boxCoin; wb.ps = boxBlow; wb.ps2 = boxCoins;
            wb.mesh = Add<MeshRenderer>(woodenBox);
            Add<DisableByDistance>(woodenBox);
        }
        // Seven items, named tag plus index, for example Coin-5Item0 and SlowDownItem6. Each is a
        // trigger placed at x -1000.
        string[] itemTags = { "Coin-5", "Coin-5", "Coin-5", "NitroGreen", "NitroYellow", "NitroRed", "SlowDown" };
        for (int i = 0; i < itemTags.Length; i++)
        {
            var item = Obj(itemTags[i] + "Item" + i, itemsPool.transform, -1000, tag: itemTags[i]);
            Box(item, 2, 1, 2, true);
            Add<DisableByDistance>(item);
        }

        // The gas cans, one a side: the "Active" clip ends with an event that calls Deactive.
        GameObject GasCan(string name)
        {
            // A root object, inactive and tagged Gas.
            var go = Obj(name, tag: "Gas", active: false);
            Box(go, 2, 2, 2, true);
            var anim = Add<Animator>(go);
            // The event fires at time 0.5 of the Active clip and calls Deactive.
            anim.AddEvent("Active", 0.5f, "Deactive");
            var can = Add<GasCan>(go);
            can.pc = pc; can.bg = bg;
            // GasCan's private ani field is set by reflection to this animator.
            Set(can, "ani", anim);
            return go;
        }
        // One can per side, both held by BlockGenerator.
        bg.L_GasCan = GasCan("L_GasCan");
        bg.R_GasCan = GasCan("R_GasCan");

        // GameController's references.
        gc.main = cam; gc.pc = pc; gc.bg = bg; gc.speedClock = clock;
        gc.extension = extension;
        gc.backGroundMusic = music;
        gc.coinPS = Particles("CoinPS", result.transform);
        // Wind and sparks are children of the camera, so they move with it.
        gc.otherPS = new[] { Particles("Wind", camGo.transform), Particles("Sparks", camGo.transform) };
        gc.player = center.transform;
        gc.L_Player = left.holder.transform; gc.R_Player = right.holder.transform;
        gc.L_Animator = left.anim;
        gc.defaultRoadAnimator = roadAnimator;
        gc.maincanvas = mainCanvas;
        gc.ui = hud;
        gc.resultScene = result;
        gc.pauseScene = pause;
        gc.continuePanel = continuePanel;
        gc.topPanel = topPanel;
        gc.doubleCoinPanel = doubleCoin;
        gc.notifyPanel = notify;
        gc.restartBtn = restart;
        gc.gameModes = gameModes;
        gc.questPanel = questPanel;
        gc.titleUI = title;
        gc.distanceMeter = distanceMeter; gc.top = topText; gc.coinText = coinText;
        gc.Result_DistanceMeter = resultDistance; gc.Result_TopDistance = resultTop;
        gc.Result_DistanceMeter2 = resultDistance2; gc.Result_TopDistance2 = resultTop2;
        gc.earnedCoin_Text = earned;
        gc.coinIcon = coinIcon;
        // Three multiplier sprites in order, x2, x3 and x4.
        gc.multiply_Coin_Sprites = new[] { Spr("x2"), Spr("x3"), Spr("x4") };
        gc.skyBox_Day = Mat("SkyDay"); gc.skyBox_Night = Mat("SkyNight"); gc.skyBox_Red = Mat("SkyRed");
        gc.light = sun; gc.carHeadLight1 = headLight1; gc.carHeadLight2 = headLight2;
        gc.pointLight = pointLight; gc.pointLight2 = pointLight2;
        gc.skyBox = sky;
        // PlayerController gets the car picker last, after ChooseCar has its models and animators.
        pc.cc = cc;
    }
}
