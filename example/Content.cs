/*
 * Sets 2D gravity and registers three scenes by name, each a method that builds its objects with
 * the Build helpers; the first call also registers the prefabs. Title and CharacterSelect lay out
 * the menus, and Stage lays out the fighting stage with its HUD, placing objects by the layout
 * functions in world units. Objects are linked by handing them to a component's fields as that
 * component is added, so each object is built before the component that refers to it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using static Build;

// The engine's own part of the project: settings, scenes and prefabs, as Unity keeps them in its asset files.
public static partial class Content
{
    /// <summary>
    /// Index order matters: CharBox(i) places the name at index i, four to a row. Index 5, sun,
    /// sits at x = -3.75 + 2.5 * 1 = -1.25 in the lower row at y 1.5.
    /// </summary>
    public static readonly string[] Characters = { "lettuce", "crab", "f22", "bee", "buffer", "sun", "omen", "poopy" };
    static bool registered;

    public static void Register()
    {
        // Gravity is set on every call, before the guard, while scenes and prefabs are registered
        // only on the first call.
        Physics2D.gravity = new Vector2(0, -50);
        if (registered) return;
        registered = true;
        SceneManager.Register("Title", Title);
        SceneManager.Register("CharacterSelect", CharacterSelect);
        SceneManager.Register("Main", Stage);
        Prefabs();
    }

    static void Title()
    {
        var cam = Cam(null, 0, 0, -10);
        Add<FFF>(Go("FFF"));
        var ls = Go("LoadingScreen");
        var screen = Img("Screen", ls, 0, 0, "UI/loading").gameObject;
        Add<LoadingScreen>(ls, l => l.screen = screen);
        var name = Go("TitleText", null, 0, 3);
        Add<TextMesh>(name, t => t.text = "FFF");
        Add<TextFireGlow>(name, f => f.colors = new[] { Rgb(1, 0.3f, 0), Rgb(1, 0.6f, 0), Rgb(1, 0.9f, 0.2f) });
        var press = Go("PressAnyKey", null, 0, -4);
        Add<TextMesh>(press, t => t.text = "PRESS ANY KEY");
        var wave = Go("Wave", null, -100, -370);  // Title sweeps it to (-100, 330) at 700 units/s
        Spr(wave, "UI/wave");
        var title = Go("Title");
        Add<AudioSource>(title, a => { a.clip = Resources.Load<AudioClip>("wave"); a.volume = 0; });
        Add<Title>(title, t => { t.cam = cam; t.wave = wave; t.pressanykey = press; });
    }

    // Layout in world units: the character boxes in a 4x2 grid above the middle, each player's column
    // (panel, controller switch, name tag keyboard) along the bottom; hands start just below the grid.
    public static Vector2 CharBox(int i) { return new Vector2(-3.75f + 2.5f * (i % 4), i < 4 ? 4 : 1.5f); }
    /// <summary>
    /// Players 1 to 4 start under grid columns -3.75, 3.75, -1.25 and 1.25. Any other number falls
    /// outside the array and throws.
    /// </summary>
    public static Vector2 HandStart(int p) { return new Vector2(new[] { -3.75f, 3.75f, -1.25f, 1.25f }[p - 1], -0.3f); }
    /// <summary>
    /// Columns are 9 apart: players 1 to 4 get x = -13.5, -4.5, 4.5 and 13.5.
    /// </summary>
    public static float Column(int p) { return -13.5f + 9 * (p - 1); }
    public static Vector2 SwitchPos(int p) { return new Vector2(Column(p) + 3, -1.2f); }
    public static Vector2 TagPos(int p) { return new Vector2(Column(p), -6.6f); }
    /// <summary>
    /// Keys 0 to 41 form 7 columns by 6 rows, 0.65 apart around the tag, top row first. Key 10 has
    /// i % 7 = 3 and i / 7 = 1, so it sits at (0, 0.975) from the tag. Key 42 is the backspace, 2.3
    /// below the tag's centre.
    /// </summary>
    public static Vector2 Key(int p, int i) { return TagPos(p) + (i < 42 ? new Vector2((i % 7 - 3) * 0.65f, (2.5f - i / 7) * 0.65f) : new Vector2(0, -2.3f)); }
    public const float FingerY = 0.3f;

    static void CharacterSelect()
    {
        Cam(null, 0, 0, -10);
        Add<FFF>(Go("FFF"));
        Add<ResetControllers>(Go("ResetControllers"));
        Colors(null);
        var canvas = Go("Canvas");
        var sel = Go("CharSelect", canvas);
        var pressStart = Txt("PressStart", sel, 0, 7, "PRESS START").gameObject;
        Add<CharSelect>(sel, c => c.pressStart = pressStart);

        for (int i = 0; i < Characters.Length; i++)
        {
            var p = CharBox(i);
            var box = Go("Box " + Characters[i], sel, p.x, p.y);
            // Each character box is a 2.4 square trigger with a Mask, and its Portrait image
            // starts with no sprite.
            Box(box, 2.4f, 2.4f, true);
            Add<Image>(box, im => im.sprite = Sprite("UI/charbox"));
            Add<Mask>(box);
            Img("Highlight", box, 0, 0, "UI/highlight");
            var portrait = Img("Portrait", box, 0, 0);
            string n = Characters[i];
            Add<CharSelectBox>(box, c => { c.charName = n; c.charSprite = portrait; });
        }

        for (int p = 1; p <= 4; p++) PlayerColumn(sel, p);

        var guide = Go("MoveSetGuide", canvas);
        var gimg = Img("Guide", guide, 0, 0);
        Add<MoveSetGuide>(guide, m => m.image = gimg);

        // The stage picker is built 25 units below the canvas origin, with its own player-1 hand
        // that starts inactive.
        var stage = Go("StageSelect", canvas, 0, -25);
        var sbox = Go("Stage Main", stage);
        Box(sbox, 6, 3, true);
        Img("Highlight", sbox, 0, 0, "UI/highlight");
        Add<StageSelectBox>(sbox, s => { s.stageName = "Main"; s.displayName = "South Atlantic"; });
        var stageName = Txt("StageName", stage, 0, 2.5f);
        var hand = MakeHand(stage, 1, 0, -4);
        hand.SetActive(false);
        // StageSelect gets its finger by the child name "Finger" set in MakeHand, so renaming that
        // child makes this lookup fail.
        Add<StageSelect>(stage, s => { s.finger = hand.transform.Find("Finger").gameObject; s.highlightText = stageName; });
    }

    static GameObject MakeHand(GameObject parent, int player, float x, float y)
    {
        // Builds a hand image with a Finger child placed FingerY above it and a label of P plus
        // the player number below it. The hand is returned for callers to place.
        var hand = Go("Hand", parent, x, y);
        var finger = Img("Finger", hand, 0, FingerY, "UI/finger").gameObject;
        Txt("Text", hand, 0, -0.5f, "P" + player);
        Add<Image>(hand, i => i.sprite = Sprite("UI/hand"));
        Add<Hand>(hand, h => { h.playerNum = player; h.finger = finger; });
        return hand;
    }

    static void PlayerColumn(GameObject sel, int p)
    {
        float x = Column(p);
        var box = Go("Player " + p, sel, x, -1.2f);
        // Connected and Unconnected are sibling views under the same box, each with its own PText,
        // and both are handed to PlayerSelectBox.
        var on = Go("Connected", box);
        var pText1 = Txt("PText", on, 0, 0.5f);
        var hand = MakeHand(on, p, 0, 0);
        // The hand is parented under the connected view but then given a world position, so every
        // hand starts just below the character grid rather than in its own column.
        hand.transform.position = HandStart(p);
        var off = Go("Unconnected", box);
        var pText2 = Txt("PText", off, 0, 0.5f);
        Txt("Plug", off, 0, -0.5f, "PLUG IN A CONTROLLER");
        var charName = Txt("CharName", box, 0, -0.5f);
        var charImage = Img("CharImage", box, 0, 1.5f);
        Add<AutoFlip>(charImage.gameObject);
        Add<PlayerSelectBox>(box, b =>
        {
            b.playerNum = p; b.charNameText = charName; b.connectedObject = on; b.unconnectedObject = off;
            b.charImage = charImage; b.pText1 = pText1; b.pText2 = pText2; b.finger = hand.transform.Find("Finger").gameObject;
        });

        // the controller type switch: its icons fan out 70 local units, so the switch is scaled down;
        // the base button sits beside it at scale 1, and its copies keep that world size when parented
        var sw = SwitchPos(p);
        var swGo = Go("JoystickSwitch " + p, sel, sw.x, sw.y);
        // At scale 1/35, a local length of 35 is one world unit, so the 210-square area is 6 units
        // wide.
        swGo.transform.localScale = Vector3.one / 35;
        var area = Box(swGo, 6 * 35, 6 * 35, true);
        // The area shifts 70 local units, which is 2 world units, down and toward the screen
        // centre. Player 1's switch at x = -10.5 gets an offset of +70.
        area.offset = new Vector2(sw.x < 0 ? 70 : -70, -70);
        // The base button is a child of CharSelect, not of the scaled switch, so its 1.2-square
        // box is in world units.
        var baseButton = Img("Joystick Button " + p, sel, sw.x, sw.y);
        Box(baseButton.gameObject, 1.2f, 1.2f, true);
        Add<HopAround>(baseButton.gameObject, h => { h.magnitude = 0.1f; h.speed = 3; });
        Add<JoystickSwitch>(swGo, j =>
        {
            j.player = p; j.col = area; j.base_joystick_button = baseButton;
            j.possible_joysticks = new List<string> { "xbox", "gcn", "n64" };
            j.joystick_sprites = new List<Sprite> { Sprite("Joysticks/xbox"), Sprite("Joysticks/gcn"), Sprite("Joysticks/n64") };
        });

        // the name tag: a keyboard of 42 letters and a backspace that opens while the hand is over it
        var t = TagPos(p);
        var tagGo = Go("TagEnter " + p, sel, t.x, t.y);
        // The tag area is 5.2 by 5.6 and shifted 0.3 down, which covers the letter grid and the
        // backspace.
        Box(tagGo, 5.2f, 5.6f, true).offset = new Vector2(0, -0.3f);
        var tag = Txt("Tag", tagGo, 0, 2.8f);
        var holder = Go("Keys", tagGo);
        var letters = new List<MenuButton>();
        MenuButton back = null;
        // The loop runs 43 times: keys 0 to 41 are letters with empty text, and key 42 is a wider
        // backspace labelled "<-".
        for (int i = 0; i <= 42; i++)
        {
            // Subtracting TagPos leaves the key's offset from the tag, which becomes its local
            // position under Keys.
            var k = Key(p, i) - t;
            var key = Go(i < 42 ? "Key" : "Backspace", holder, k.x, k.y);
            Box(key, i < 42 ? 0.6f : 2, 0.6f, true);
            Add<Text>(key, tx => tx.text = i < 42 ? "" : "<-");
            var mb = Add<MenuButton>(key);
            if (i < 42) letters.Add(mb); else back = mb;
        }
        holder.transform.localScale = Vector3.zero;  // after the keys: a child keeps its world scale when parented
        Add<TagEnter>(tagGo, e => { e.playerNum = p; e.holder = holder; e.tag = tag; e.letters = letters; e.backSpace = back; });
    }

    // Layout: a floor 24 wide with its top at y=-2, a ledge just off each end, the kill box 48x60 around it
    // (39 units above the floor, above Lettuce's up-recovery from a ledge, and 21 below); fighters respawn over (0, 0).
    static void Stage()
    {
        Add<FFF>(Go("FFF"));
        Colors(null);
        var pivot = Go("MainCameraPivot");
        // The camera is a child of the pivot at z -250, and orthographicSize 7 replaces the 10
        // that Cam sets.
        var cam = Cam(pivot, 0, 0, -250);
        cam.orthographicSize = 7;
        Add<MainCameraPivot>(pivot, m => m.cam = cam);
        var life = Go("LifeBox", null, 0, 7);
        // Centred at y 7, the 48 by 60 box spans x -24 to 24 and y -23 to 37.
        Box(life, 48, 60, true);
        Add<LifeBox>(life);
        var floor = Go("Stage", null, 0, -3);
        // The floor is solid, not a trigger. Centred at y -3 with height 2, its top is at -2 and
        // its ends are at x -12 and 12.
        Box(floor, 24, 2);
        Spr(floor, "Stages/south atlantic");
        Add<Stage_Oscillate>(floor);
        foreach (int side in new[] { -1, 1 })
        {
            var ledge = Go("Ledge", floor, 12.6f * side, 0.8f);
            // Ledges are children of the floor, so their y of 0.8 is relative to it. Each box is
            // offset half a unit outward and one down, so the right ledge spans x 11.85 to 14.35.
            Box(ledge, 2.5f, 3, true).offset = new Vector2(0.5f * side, -1);
            Add<Ledge>(ledge);
        }
        var hud = Go("HUD");
        for (int p = 1; p <= 4; p++)
        {
            int pl = p;
            // Spawn points for players 1 to 4 are at x -4, 4, -8 and 8, all at y -1.25.
            Add<SpawnPoint>(Go("SpawnPoint " + p, null, new[] { -4, 4, -8, 8 }[p - 1], -1.25f), s => s.playerNum = pl);
            var bar = Go("PercentBar " + p, hud, -9 + 6 * (p - 1), -6);
            Add<CanvasGroup>(bar);
            var icon = Img("Icon", bar, -1, 0);
            var percent = Txt("Percent", bar, 0.5f, 0, "0%");
            Add<Shadow>(percent.gameObject);
            Add<PercentOutline>(Add<Text>(Go("Outline", percent.gameObject)).gameObject);
            Txt("Lives", bar, 0.5f, -0.7f);
            Add<PercentBar>(bar, b => { b.player = pl; b.image = icon; b.text = percent; });
        }
        var gif = Go("GifRecorder");
        Add<Moments.Recorder>(gif);
        Add<GifRecorder>(gif);
        var music = Go("MusicPlayer");
        Add<AudioSource>(music, a => a.clip = Resources.Load<AudioClip>("Music/south atlantic"));
        Add<MusicPlayer>(music);
        var console = Go("FFFConsole", hud, -12, 6);
        Add<Text>(console);
        Add<FFFConsole>(console);
    }
}
