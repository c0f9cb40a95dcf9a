// The game's five scenes built in code: only what the scripts look up or are handed in the inspector.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builders that make each scene's objects directly in code. Each adds the components the game
/// scripts find by name or tag, and fills the fields they would get from the inspector.
/// </summary>
public static class Scenes
{
    // Layout on the 800 x 600 screen (world units = pixels, origin at its centre, y up): the pad
    // row below, the shelf row above, 70 apart per cell.
    public const float CellStep = 70, PadX = -245, PadY = -200, ShelfY = 60;

    /// <summary>
    /// The three end scenes share End&lt;T&gt;. They differ in script type, button name and
    /// caption, sprite prefix and button width. The setter fills losePopup for EndLose and
    /// roundPopup for the other two.
    /// </summary>
    public static void Register()
    {
        Host.RegisterScene("menu", Menu);
        Host.RegisterScene("level", Level);
        Host.RegisterScene("endround", () => End<EndRoundLevel>("Continue", "LoadRound", "ui/continue", 148,
            (e, popup, tada) => { e.roundPopup = popup; e.tada = tada; }));
        Host.RegisterScene("endlose", () => End<EndLose>("ToMain", "MainMenu", "ui/tomain", 48,
            (e, popup, tada) => { e.losePopup = popup; e.tada = tada; }));
        Host.RegisterScene("endwin", () => End<EndWin>("ToMain", "MainMenu", "ui/tomain", 48,
            (e, popup, tada) => { e.roundPopup = popup; e.tada = tada; }));
    }

    /// <summary>
    /// The position is set after parenting, so x and y are relative to the parent, or world
    /// coordinates when parent is null; local z is always 0.
    /// </summary>
    public static GameObject Obj(string name, GameObject parent, float x, float y)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>Blank w x h quads centred on the points (white, showing sprite, "$empty" if null), vertices
    /// in Util2D's order: bottom left, top left, bottom right, top right.</summary>
    public static Mesh Quads(IList<Vector2> centres, float w, float h, string sprite)
    {
        // Each centre gets four vertices, four white colours and six triangle indices, so n
        // centres give 4 n vertices; an empty list gives an empty mesh.
        int n = centres.Count;
        var vertices = new Vector3[4 * n];
        var colors = new Color[4 * n];
        var triangles = new int[6 * n];
        int[] t = { 0, 1, 2, 2, 1, 3 };
        for (int i = 0; i < 4 * n; i++)
        {
            // Vertex i belongs to quad i / 4; i % 4 below 2 picks the left edge and even i the
            // bottom, so for w 50, h 46 at (0, 0) vertices 0 to 3 are (-25, -23), (-25, 23), (25,
            // -23), (25, 23).
            vertices[i] = centres[i / 4] + new Vector2(i % 4 < 2 ? -w / 2 : w / 2, i % 2 == 0 ? -h / 2 : h / 2);
            colors[i] = Color.white;
        }
        // Quad q's indices are its first vertex 4 q plus the pattern in t: quad 1 gets 4, 5, 6, 6,
        // 5, 7, two triangles sharing the top-left to bottom-right diagonal.
        for (int i = 0; i < 6 * n; i++) triangles[i] = 4 * (i / 6) + t[i % 6];
        var mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.uv = new Vector2[4 * n];
        mesh.colors = colors;
        mesh.triangles = triangles;
        // Every quad shows the same atlas rectangle, written from vertex 4 q; the 1024 matches the
        // factor ScreenText.SpriteAt multiplies uvs by to find the sprite name again.
        for (int q = 0; q < n; q++) mesh.SetUV(Atlas2.Rects[sprite ?? "$empty"], 1024, 4 * q);
        return mesh;
    }

    /// <summary>
    /// ScreenText lists a mesh only when the object has an enabled renderer, and it reads
    /// sharedMesh, the field set here.
    /// </summary>
    public static MeshFilter Show(GameObject go, Mesh mesh)
    {
        var filter = go.AddComponent<MeshFilter>();
        filter.sharedMesh = mesh;
        go.AddComponent<MeshRenderer>();
        return filter;
    }

    public static MeshFilter Quad(GameObject go, float w, float h, string sprite)
    {
        return Show(go, Quads(new[] { Vector2.zero }, w, h, sprite));
    }

    static BoxCollider Box(GameObject go, float w, float h, float d)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(w, h, d);
        return box;
    }

    static T Button<T>(string name, GameObject parent, float x, float y, float w, float h,
                                string caption, string prefix) where T : MonoBehaviour
    {
        var go = Obj(name, parent, x, y);
        Quad(go, w, h, prefix + "-up");
        Box(go, w, h, 10);
        // The three kinds of button have the same two inspector fields.
        var b = go.AddComponent<T>();
        // GetField finds public fields only, so T must declare public fields named button and
        // prefix; if one is missing GetField returns null and SetValue throws.
        typeof(T).GetField("button").SetValue(b, caption);
        typeof(T).GetField("prefix").SetValue(b, prefix);
        return b;
    }

    static TextMesh Text(string name, GameObject parent, float x, float y)
    {
        return Obj(name, parent, x, y).AddComponent<TextMesh>();
    }

    static void Camera()
    {
        var cam = Obj("Main Camera", null, 0, 0);
        cam.AddComponent<Camera>();
        cam.AddComponent<Camera2D>();
    }

    static void Menu()
    {
        // First, so that its Awake starts RxHost before the clouds subscribe to it.
        var gmo = Obj("GameManager", null, 0, 0);
        var gm = gmo.AddComponent<GameManager>();
        gm.skin = new GUISkin();
        gm.kaching = gmo.AddComponent<AudioSource>();
        Camera();

        var menu = Obj("mainmenu", null, 0, 0);
        Button<SpriteButton>("Play", menu, -150, 0, 109, 42, GameManager.Play, "main/play-label");
        Button<SpriteButton>("Options", menu, 0, 0, 93, 44, GameManager.Options, "main/opt-label");
        Button<SpriteButton>("Help", menu, 150, 0, 56, 39, GameManager.Help, "main/help-label");
        Button<SpriteButton>("ChangeUser", menu, 0, 150, 198, 25, GameManager.ChangeUser, "main/new");
        var quit = Obj("mainQuit", menu, 280, 0);
        // The button sits at the origin of mainQuit, so it is at (280, 0) in the world; its
        // caption is the literal NewGame and its renderer is switched off once built.
        Button<InvisibleSpriteButton>("label", quit, 0, 0, 75, 69, "NewGame", "main/newgame")
            .renderer.enabled = false;

        var welcome = Obj("welcome", null, 0, 230);
        Text("WelcomeNickname", welcome, 0, 0).gameObject.AddComponent<WelcomeNickname>();
        Text("WelcomeCurrentScore", welcome, 0, -30).gameObject.AddComponent<WelcomeCurrentScore>();
        Text("WelcomeBestScore", welcome, 0, -60).gameObject.AddComponent<WelcomeBestScore>();

        // Five slots at x -200 + 60 i, so -140 to 100, start hidden on "$empty";
        // Achievement.Refresh indexes its tables by number - 1, so number must stay within 1 to 5.
        for (int i = 1; i <= 5; i++)
        {
            var ach = Obj("ach", null, -200 + 60 * i, -150);
            ach.tag = "ach";
            Quad(ach, 40, 50, null).GetComponent<MeshRenderer>().enabled = false;
            ach.AddComponent<Achievement>().number = i;
        }

        var sfx = Obj("SfxToggle", null, 350, 260);
        Quad(sfx, 34, 34, "ui/sfx-on");
        Box(sfx, 34, 34, 10);
        var toggle = sfx.AddComponent<SfxToggle>();
        toggle.spriteOn = "ui/sfx-on";
        toggle.spriteMute = "ui/sfx-off";

        var clouds = Obj("clouds", null, 0, 200);
        Quad(Obj("cloud", clouds, -200, 0), 242, 74, "o/cloud-big").gameObject.AddComponent<CloudAnimation>().speed = 10;
        Quad(Obj("cloud", clouds, 200, 30), 162, 50, "o/cloud-small").gameObject.AddComponent<CloudAnimation>().speed = 6;
    }

    static BucketFx Bucket(string name, float x)
    {
        // The bucket sits at y -120. Its add and remove effects each get a child at the bucket's
        // origin with an emitter and a sound.
        var go = Obj(name, null, x, -120);
        var fx = go.AddComponent<BucketFx>();
        GameObject add = Obj("add", go, 0, 0), remove = Obj("remove", go, 0, 0);
        fx.addOne = add.AddComponent<ParticleEmitter>();
        fx.removeOne = remove.AddComponent<ParticleEmitter>();
        fx.addSound = add.AddComponent<AudioSource>();
        fx.removeSound = remove.AddComponent<AudioSource>();
        fx.pitchStep = 0.1f;
        return fx;
    }

    static void Level()
    {
        Camera();
        // A small box, so that the dart (flying along its up axis, falling after a miss) meets only its balloon.
        var dart = Obj("dart", null, 0, 0);
        dart.tag = "dart";
        Quad(dart, 32, 64, "o/dart-green");
        dart.AddComponent<Rigidbody>().useGravity = false;
        Box(dart, 8, 8, 10);
        dart.AddComponent<Dart>();
        // The dart is fully assembled before MakePrefab and is then handed to every PadCell as
        // dartPrefab; the score gib, built the same way, goes to every balloon.
        Host.MakePrefab(dart);

        var gib = Obj("ScoreGib", null, 0, 0);
        Quad(gib, 50, 34, null);
        gib.AddComponent<ScoreGib>();
        Host.MakePrefab(gib);

        var pad = Obj("Pad", null, PadX, PadY);
        var shelf = Obj("Shelf", null, PadX, ShelfY);
        // Letters sit in front (z -50), so their click boxes never meet the darts (z 0).
        var letters = Obj("Letters", null, 0, 0);
        letters.transform.position = new Vector3(0, 0, -50);
        // Cell i of pad and shelf and Letter_i share x PadX + 70 i, from -245 for i = 0 to 175 for
        // i = 6. The pad and letters sit at y -200, the shelf at 60.
        for (int i = 0; i < 7; i++)
        {
            var cell = Obj("Cell_" + i, pad, CellStep * i, 0);
            cell.AddComponent<PadCell>().dartPrefab = dart;

            var letter = Obj("Letter_" + i, letters, PadX + CellStep * i, PadY);
            letter.AddComponent<Animation>();
            // The offset (25, -23) is half the 50 x 46 tile, so the box and quad extend right and
            // down from the Letter object: for Letter_0, x -245 to -195, y -246 to -200.
            var tile = Obj("letter", letter, 25, -23);
            Box(tile, 50, 46, 10);
            Quad(Obj("letterBig", tile, 0, 0), 50, 46, "big/?");
            tile.AddComponent<LetterMeshScript>();
            letter.AddComponent<LetterScript>().rustle = letter.AddComponent<AudioSource>();

            // The trigger box on the darts' target point (cell + (33, -42)) is wider than a 20-unit
            // step, yet a dart aimed next door passes it by 20 or more.
            var sc = Obj("Cell_" + i, shelf, CellStep * i, 0);
            var bo = Obj("balloon", sc, 33, -42);
            Quad(bo, 66, 84, "o/balloon-4");
            Box(bo, 30, 30, 100).isTrigger = true;
            var balloon = bo.AddComponent<Balloon>();
            balloon.scoregib = gib.transform;
            balloon.emmitter = bo.AddComponent<ParticleEmitter>();
            balloon.particleAnimator = bo.AddComponent<ParticleAnimator>();
            balloon.popSound = bo.AddComponent<AudioSource>();
        }

        var tableau = Obj("Tableau", null, -380, 280);
        var tab = tableau.AddComponent<Tableau>();
        // Password: 7 medium cells; grid: 5 columns x 10 rows of 6-letter word slots, slot i + 5 j.
        var pass = new List<Vector2>();
        for (int k = 0; k < 7; k++) pass.Add(new Vector2(28 * k, 0));
        tab.password = Show(Obj("Pass", tableau, 150, 0), Quads(pass, 26, 26, null));
        var grid = new List<Vector2>();
        // Quad index is 6 (i + 5 j) + k: column 3, row 2, letter 4 is quad 82 at (356, -32) in
        // Grid. Letters touch at a 14 step, while the next word starts 30 past a word's last
        // letter, over the 21 that makes ScreenText insert a space.
        for (int j = 0; j < 10; j++)
            for (int i = 0; i < 5; i++)
                for (int k = 0; k < 6; k++) grid.Add(new Vector2(100 * i + 14 * k, -16 * j));
        tab.grid = Show(Obj("Grid", tableau, 0, -30), Quads(grid, 14, 14, null));

        var plate = Obj("ScorePlate", null, 0, -270);
        var sp = plate.AddComponent<ScorePlate>();
        sp.goldens = Text("goldens", plate, -250, 0);
        sp.darts = Text("darts", plate, -150, 0);
        sp.hints = Text("hints", plate, -50, 0);
        sp.score = Text("score", plate, 50, 0);
        sp.stats = Text("stats", plate, 150, 0);
        var lockGo = Obj("RoundLock", plate, 330, 0);
        Quad(lockGo, 22, 28, "ui/lock");
        sp.roundLock = lockGo.AddComponent<RoundLock>();
        sp.roundLock.unlockSound = lockGo.AddComponent<AudioSource>();
        sp.toMain = Button<SimpleSpriteButton>("ToMain", plate, 375, 0, 48, 27, "MainMenu", "ui/tomain");
        sp.nextRound = Button<SimpleSpriteButton>("NextRound", plate, 220, 0, 120, 27, "NextRound", "ui/nextround").gameObject;

        // Letters is handed every other part of the level: its three buttons, two sounds, the
        // tableau, both buckets and the score plate.
        var lt = letters.AddComponent<Letters>();
        lt.fire = Button<SpriteButton>("Fire", null, 320, -190, 82, 82, "Fire", "ui/fire");
        lt.hint = Button<SpriteButton>("Hint", null, 320, -100, 120, 26, "Hint", "ui/hint");
        lt.shuffle = Button<SpriteButton>("Shuffle", null, 320, -130, 120, 26, "Shuffle", "ui/shuffle");
        lt.shuffleFx = letters.AddComponent<AudioSource>();
        lt.nodartSound = letters.AddComponent<AudioSource>();
        lt.tableau = tab;
        lt.hintFx = Bucket("BucketHint", -350);
        lt.goldFx = Bucket("BucketGold", 350);
        lt.scorePlate = sp;
        // Inactive from the start, so ScreenText skips it and anything under it until it is
        // switched on.
        sp.nextRound.active = false;
    }

    /// <summary>An end scene: its script with the popup prefab (PopupEnd with col1 / col2 texts) and tada, and its button.</summary>
    static void End<T>(string name, string caption, string prefix, float w, Action<T, GameObject, AudioSource> set)
        where T : MonoBehaviour
    {
        Camera();
        // The popup gets its two column texts before MakePrefab, then goes to the script through
        // set, along with the script object's own AudioSource as tada.
        var popup = Obj("PopupEnd", null, 0, 0);
        var pe = popup.AddComponent<PopupEnd>();
        pe.col1 = Text("col1", popup, -100, 0);
        pe.col2 = Text("col2", popup, 100, 0);
        Host.MakePrefab(popup);
        var go = Obj(typeof(T).Name, null, 0, 0);
        set(go.AddComponent<T>(), popup, go.AddComponent<AudioSource>());
        Button<SimpleSpriteButton>(name, null, 0, -150, w, 27, caption, prefix);
    }
}
