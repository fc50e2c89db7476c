/*
 * Builds a whole game scene in code: the world objects, three UI panels, the game manager and the
 * share and schedule objects, with their fields wired to each other. Do then drives the scene from
 * text. It maps each command word to the call that a touch or button would make, checks first that
 * the panel or button is live, and then calls Engine.Frame FRAMES times at 1/60 s each. Build
 * keeps the root inactive while it parents and adds everything, activates it only at the end, and
 * then runs frames before it returns. Look reads the state back from the same objects, partly by
 * child names such as "lock", "gun", "bg", "bulletLeft" and "Text", so renaming a built child
 * breaks it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The engine's part: builds the game's scene in code as the scene file would, then turns typed
/// commands into the player's touches and runs the frames after each.
/// </summary>
public class Scene
{
    /// <summary>
    /// Printed at start-up and returned for any unknown command word, so keep it in step with the
    /// cases in Do.
    /// </summary>
    public const string Commands = "commands: look, drag DX, tap I, play, coin, ads, fire, pause, resume, home, share, sharetext TEXT, wait SECONDS";
    // Frames of 1/60 s run after each command.
    const int FRAMES = 10;

    /// <summary>
    /// Filled by Build and used by Do and Look; on a Scene made any other way these stay null.
    /// </summary>
    public GameMgr gameMgr;
    public GunControl gun;
    public SpriteItemLine bestLine;
    public PanelGameMain main;
    public PanelGaming gaming;
    public PanelGameOver gameOver;
    public ScrollRectCenter carousel;
    public ScrollGunItem[] guns;
    public ShareNative share;
    public Button play, unlockCoin, unlockAds, home, shareButton;
    /// <summary>
    /// Parent of all three panels; Look collects every Text and Button under it.
    /// </summary>
    Transform canvas;

    public static Scene Build()
    {
        Engine.Reset();
        var s = new Scene();
        var root = new GameObject("Scene");
        // The root stays inactive while children and components are added, so no script wakes with
        // its fields still unset; it is switched on once everything is wired.
        root.SetActive(false);

        // The world: the gun, the level items and the best line.
        var world = Make("World", root.transform).transform;
        s.gun = Add<GunControl>("gun", world, typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(SpriteRenderer));
        s.gun.GetComponent<BoxCollider2D>().size = new Vector2(100, 200);
        // Ten level items in this fixed order, one per word, with coin3, coin5 and coin7 becoming
        // columns; GameMgr gets this array and keeps placing the same items again above the gun.
        var items = "coin bullet coin3 speed coin coin5 bullet coin coin7 speed".Split(' ').Select(kind => Item(kind, world)).ToArray();
        s.bestLine = Add<SpriteItemLine>("line", world, typeof(BoxCollider2D));
        // Spans the full Screen.width, 1080 by default.
        s.bestLine.GetComponent<BoxCollider2D>().size = new Vector2(Screen.width, 20);
        s.bestLine.m_type = SpriteItemType.line;
        Make("effects", s.bestLine.transform);
        // Named "Text" because Look finds the best line's label under that name.
        var lineText = Add<TextMesh>("Text", s.bestLine.transform, typeof(TextMeshOutLine));
        lineText.GetComponent<TextMeshOutLine>().child = Make("outline", lineText.transform, typeof(TextMesh)).transform;
        // Hidden at first; GameMgr.StartGame turns it on only when a best score above 0 is stored.
        s.bestLine.gameObject.SetActive(false);
        // Hidden until GameMgr.ShowSpeedEffect, which hides it again after one second; Look lists
        // it under shown while it is active.
        var speedEffect = Make("speedEffect", world);
        speedEffect.SetActive(false);

        s.canvas = Make("Canvas", root.transform).transform;

        // The main menu with its gun carousel.
        s.main = Add<PanelGameMain>("PanelGameMain", s.canvas);
        var m = s.main.transform;
        Sound(s.main.gameObject, "unlock");
        // RectTransform is among these types so that Make creates the object with it instead of
        // adding it afterwards.
        var carouselObject = Make("carousel", m, typeof(RectTransform), typeof(ScrollRectCenter), typeof(ScrollRectCenterProxy), typeof(ScrollRectController));
        s.carousel = carouselObject.GetComponent<ScrollRectCenter>();
        // Horizontal only, so a drag moves the content along x alone.
        s.carousel.vertical = false;
        carouselObject.GetComponent<ScrollRectCenterProxy>().centerTransform = (RectTransform)Make("center", carouselObject.transform, typeof(RectTransform)).transform;
        var content = (RectTransform)Make("content", carouselObject.transform, typeof(RectTransform)).transform;
        s.carousel.content = content;
        var controller = carouselObject.GetComponent<ScrollRectController>();
        var guns = new List<ScrollGunItem>();
        // One carousel entry per table gun: GetGunCfg gives null past the last index, which ends
        // the loop; the four table entries give gun0 to gun3.
        for (int i = 0; DataModel.Instance.GetGunCfg(i) != null; i++)
        {
            var gun = Add<ScrollGunItem>("gun" + i, content, typeof(RectTransform));
            // Entries sit 220 apart along x, e.g. gun 2 at x 440; the content width below uses the
            // same 220.
            gun.transform.localPosition = new Vector3(220 * i, 0, 0);
            gun.scrollRectController = controller;
            gun.reloadDelayTime = 0.5f;
            // Only the first entry starts centred.
            gun.selected = i == 0;
            Sound(gun.gameObject, "fire");
            Sound(gun.gameObject, "reload");
            Make("bg", gun.transform, typeof(Image));
            Make("lock", gun.transform, typeof(Image));
            // Builds gun/firepos under each entry; Look finds the "gun" child by this name and
            // reports "firing" while any ParticleSystem under the entry plays.
            Make("firepos", Make("gun", gun.transform, typeof(Image)).transform, typeof(DynamicParticle), typeof(ParticleSystem));
            guns.Add(gun);
        }
        // The menu and Scene share one array, so the index that tap uses is the menu's index as
        // well.
        s.guns = s.main.guns = guns.ToArray();
        // E.g. four guns make the content 880 wide.
        content.sizeDelta = new Vector2(220 * guns.Count, 200);
        s.main.scrollRectController = controller;
        s.main.lightOn = Make("lightOn", m);
        s.main.lightOff = Make("lightOff", m);
        s.main.unlockLight = Make("unlockLight", m);
        s.main.btn_play = s.play = Add<Button>("btn_play", m);
        s.main.btn_unlock_coin = s.unlockCoin = Add<Button>("btn_unlock_coin", m);
        // Look labels a Text named "Text" with its parent's name, so this one shows as
        // btn_unlock_coin.
        Make("Text", s.unlockCoin.transform, typeof(Text));
        s.main.btn_unlock_ads = s.unlockAds = Add<Button>("btn_unlock_ads", m);
        Make("Text", s.unlockAds.transform, typeof(Text));
        // Three pips each; Look shows a white pip as # and a pip of any other colour as -.
        s.main.weight = Pips("weight", m);
        s.main.fire = Pips("fire", m);
        s.main.ammo = Add<Text>("ammo", m);

        // The HUD of a run.
        s.gaming = Add<PanelGaming>("PanelGaming", s.canvas);
        var g = s.gaming.transform;
        // The Outline lets Look mark the score as outlined while the Outline is enabled.
        s.gaming.score = Add<Text>("score", g, typeof(Outline));
        s.gaming.bulletLeftNum = Add<Text>("bulletLeftNum", g);
        var bulletLeft = Make("bulletLeft", g).transform;
        // Twelve bullet images; Look draws each as - when its colour equals gaming.empty and as #
        // otherwise.
        for (int i = 0; i < 12; i++) Make("bullet" + i, bulletLeft, typeof(Image));
        s.gaming.nice = Make("nice", g);
        s.gaming.perfect = Make("perfect", g);
        s.gaming.amazing = Make("amazing", g);
        s.gaming.nomarl = Color.white;
        // Name in Look reports a colour that exactly matches this one as "warning".
        s.gaming.warning = new Color(1, 0.2f, 0.2f, 1);
        s.gaming.empty = Color.gray;
        s.gaming.scoreBegin = new Color(1, 0.8f, 0, 1);
        s.gaming.scoreEnd = new Color(1, 0.3f, 0, 1);
        s.gaming.gameObject.SetActive(false);
        // The gun reports coin streaks to this panel through ShowNice, ShowPerfect and
        // ShowAmazing.
        s.gun.panelGaming = s.gaming;

        // The game-over panel.
        s.gameOver = Add<PanelGameOver>("PanelGameOver", s.canvas);
        s.gameOver.score = Add<Text>("score", s.gameOver.transform);
        s.gameOver.scoreBest = Add<Text>("scoreBest", s.gameOver.transform);
        s.home = Add<Button>("btn_home", s.gameOver.transform, typeof(CanvasGroup));
        s.shareButton = Add<Button>("btn_share", s.gameOver.transform, typeof(CanvasGroup));
        s.gameOver.gameObject.SetActive(false);

        // All of its fields are set before the root is activated, so they are in place when its
        // Awake registers it as the static instance.
        s.gameMgr = s.main.gameMgr = Add<GameMgr>("GameMgr", root.transform);
        s.gameMgr.panelMain = s.main.gameObject;
        s.gameMgr.panelGaming = s.gaming.gameObject;
        s.gameMgr.panelGameOver = s.gameOver.gameObject;
        s.gameMgr.gun = s.gun;
        s.gameMgr.items = items;
        s.gameMgr.bestLine = s.bestLine;
        s.gameMgr.speedEffect = speedEffect;
        s.gameMgr.coinAudio = Sound(s.gameMgr.gameObject, "coin");
        s.gameMgr.bulletAudio = Sound(s.gameMgr.gameObject, "bullet");
        s.gameMgr.speedAudio = Sound(s.gameMgr.gameObject, "speed");
        s.gameMgr.bestAudio = Sound(s.gameMgr.gameObject, "best");

        Make("Schedule", root.transform, typeof(Schedule));
        s.share = Add<ShareNative>("ShareNative", root.transform);
        s.share.cutObjects.Add(s.home.gameObject);
        s.share.cutObjects.Add(s.shareButton.gameObject);

        root.SetActive(true);
        // The first frames run here, so start-up work is done before the first Look.
        s.Run(FRAMES);
        return s;
    }

    /// <summary>A level item: a coin, bullet or speed pickup, or a column of 3, 5 or 7 coins.</summary>
    static SpriteItem Item(string kind, Transform parent)
    {
        SpriteItem item;
        // "coin" followed by a digit (coin3, coin5, coin7) makes a column; plain "coin" does not.
        if (kind.StartsWith("coin") && kind.Length > 4)
        {
            // Reads only the one digit, e.g. "coin5" gives '5' - '0' = 5.
            int count = kind[4] - '0';
            item = Add<SpriteItem>(kind, parent);
            for (int i = 0; i < count; i++)
            {
                // Each coin is its own recursive Item, stacked 100 apart, e.g. coin3 puts coins at
                // y 0, 100 and 200.
                Item("coin", item.transform).transform.localPosition = new Vector3(0, 100 * i, 0);
            }
            // The size covers the whole column, e.g. coin5 is 100 by 500, and GameMgr.PlaceItem
            // adds size.y to its running top.
            item.size = new Vector2(100, 100 * count);
        }
        else
        {
            // Any kind other than coin or bullet becomes a speed pickup.
            var type = kind == "coin" ? typeof(SpriteItemCoin) : kind == "bullet" ? typeof(SpriteItemBullet) : typeof(SpriteItemSpeed);
            item = Make(kind, parent, type, typeof(SpriteRenderer), typeof(BoxCollider2D)).GetComponent<SpriteItem>();
            item.GetComponent<BoxCollider2D>().size = new Vector2(80, 80);
            item.size = new Vector2(100, 100);
            Make("effects", item.transform);
            if (item is SpriteItemCoin coin) coin.m_AnimatedSprites = new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite() };
            if (item is SpriteItemSpeed)
            {
                item.gameObject.AddComponent<Animator>();
                for (int i = 1; i <= 3; i++) Make("arr (" + i + ")", item.transform);
            }
        }
        // The kind must match a SpriteItemType name, coin3 and the other columns included, or
        // Enum.Parse throws.
        item.m_type = Enum.Parse<SpriteItemType>(kind);
        return item;
    }

    /// <summary>
    /// RectTransform is passed to the constructor so the object has that transform from the start;
    /// every other type is added only after parenting.
    /// </summary>
    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        // Parented first, so that scripts wake only once the scene is activated.
        var gameObject = new GameObject(name, components.Where(type => type == typeof(RectTransform)).ToArray());
        gameObject.transform.SetParent(parent);
        foreach (var type in components.Where(type => type != typeof(RectTransform))) gameObject.AddComponent(type);
        return gameObject;
    }

    static T Add<T>(string name, Transform parent, params Type[] more) where T : Component
    {
        // T goes first, so GetComponent<T> finds the component made here, and the extra types
        // follow it.
        return Make(name, parent, more.Prepend(typeof(T)).ToArray()).GetComponent<T>();
    }

    static AudioSource Sound(GameObject gameObject, string clip)
    {
        // Each call adds a separate AudioSource, so one object can carry several clips.
        var source = gameObject.AddComponent<AudioSource>();
        source.clip = new AudioClip(clip);
        return source;
    }

    static Image[] Pips(string name, Transform parent)
    {
        var row = Make(name, parent).transform;
        // A row object holding three Images named name0, name1 and name2.
        return Enumerable.Range(0, 3).Select(i => Add<Image>(name + i, row)).ToArray();
    }

    public void Run(int frames)
    {
        // Do calls this with FRAMES after a command, and wait calls it with seconds times 60.
        for (int i = 0; i < frames; i++) Engine.Frame(1 / 60f);
    }

    /// <summary>Acts on one typed command and runs the frames after it; returns what it has to say, if anything.</summary>
    public string Do(string line)
    {
        // Split into at most two parts, so sharetext keeps the spaces inside its text.
        var words = line.Trim().Split(' ', 2);
        // A command with no argument gets an empty string, and for drag, tap and wait the Parse
        // call then throws.
        string arg = words.Length > 1 ? words[1] : "";
        string said = null;
        switch (words[0])
        {
            case "look": said = Look(); break;
            case "drag":
                var drag = new PointerEventData { delta = new Vector2(float.Parse(arg), 0) };
                said = When(main, () =>
                {
                    // Sends one drag and then its end to every drag handler and every end-drag
                    // handler on the carousel object, in component order.
                    foreach (var handler in carousel.GetComponents<IDragHandler>()) handler.OnDrag(drag);
                    foreach (var handler in carousel.GetComponents<IEndDragHandler>()) handler.OnEndDrag(drag);
                });
                break;
            case "tap":
                int index = int.Parse(arg);
                // An index out of range is answered without touching any gun.
                said = index < 0 || index >= guns.Length ? "no gun " + arg : When(main, guns[index].OnTouch);
                break;
            // Press checks the button and then calls the method the button stands for directly,
            // rather than clicking it.
            case "play": said = Press(play, main.PlayGame); break;
            case "coin": said = Press(unlockCoin, main.UnLockByCoin); break;
            case "ads": said = Press(unlockAds, main.UnLockByAds); break;
            // fire, pause and resume need the run's HUD to be active.
            case "fire": said = When(gaming, gun.Fire); break;
            case "pause": said = When(gaming, gaming.Pause); break;
            case "resume": said = When(gaming, gaming.RePlay); break;
            case "home": said = Press(home, gameMgr.BackToMain); break;
            case "share": said = Press(shareButton, share.ShareDefault); break;
            case "sharetext": said = Press(shareButton, () => share.ShareText(arg)); break;
            case "wait":
                // Seconds become frames at 60 per second, truncated, e.g. "wait 1.5" runs 90
                // frames; no FRAMES follow and nothing is said.
                Run((int)(float.Parse(arg) * 60));
                return null;
            // An unknown word runs no frames and answers with the command list.
            default: return Commands + "\n";
        }
        Run(FRAMES);
        return said;
    }

    static string When(Component panel, Action act)
    {
        // Refuses when the panel or any of its parents is inactive; otherwise it acts and has
        // nothing to say.
        if (!panel.gameObject.activeInHierarchy) return "not on this screen\n";
        act();
        return null;
    }

    static string Press(Button button, Action act)
    {
        // A button hidden through any parent, or one that is not interactable, refuses and gives
        // its object name.
        if (!button.gameObject.activeInHierarchy || !button.interactable) return button.name + " can't be pressed now\n";
        act();
        return null;
    }

    /// <summary>What the player sees.</summary>
    public string Look()
    {
        var o = new StringBuilder();
        if (main.gameObject.activeInHierarchy)
        {
            // Gives the carousel position as the content's x, rounded to a whole number.
            o.AppendLine("main menu, carousel at " + carousel.content.localPosition.x.ToString("0"));
            foreach (var gun in guns)
            {
                var t = gun.transform;
                // Guns are numbered by sibling index under content, which matches tap's index
                // because they were added in that order.
                o.Append("  gun " + t.GetSiblingIndex() + ":");
                if (gun.selected) o.Append(" centred");
                if (t.Find("lock").gameObject.activeSelf) o.Append(" locked");
                o.Append(" " + Name(t.Find("gun").GetComponent<Image>().color));
                if (t.Find("bg").gameObject.activeSelf) o.Append(", background");
                if (t.GetComponentsInChildren<ParticleSystem>().Any(p => p.isPlaying)) o.Append(", firing");
                o.AppendLine();
            }
            o.AppendLine("  weight " + Pips(main.weight) + "  fire " + Pips(main.fire));
        }
        if (gaming.gameObject.activeInHierarchy)
        {
            // A Time.timeScale of 0 is read as paused.
            o.AppendLine("run" + (Time.timeScale == 0 ? " (paused)" : "") + ", gun at height " + gun.transform.localPosition.y.ToString("0"));
            o.AppendLine("  ammo bar " + new string(gaming.transform.Find("bulletLeft").GetComponentsInChildren<Image>().Select(i => i.color.Equals(gaming.empty) ? '-' : '#').ToArray()));
            if (bestLine.gameObject.activeInHierarchy) o.AppendLine("  best line: " + bestLine.transform.Find("Text").GetComponent<TextMesh>().text);
        }
        if (gameOver.gameObject.activeInHierarchy) o.AppendLine("game over");
        foreach (var text in canvas.GetComponentsInChildren<Text>())
        {
            o.Append("  " + (text.name == "Text" ? text.transform.parent.name : text.name) + ": " + text.text);
            // White is the unmarked colour; any other colour is named after the text.
            if (!text.color.Equals(Color.white)) o.Append(" (" + Name(text.color) + ")");
            if (text.GetComponent<Outline>() is Outline outline && outline.enabled) o.Append(" (outlined)");
            // Scale is shown only when x is not 1, with one decimal.
            if (text.transform.localScale.x != 1) o.Append(" (scale " + text.transform.localScale.x.ToString("0.0") + ")");
            o.AppendLine();
        }
        foreach (var button in canvas.GetComponentsInChildren<Button>())
        {
            o.AppendLine("  [" + button.name + "]" + (button.interactable ? "" : " can't be pressed"));
        }
        // Each of these is listed as shown while it is active in the hierarchy.
        var shown = new[] { main.lightOn, main.lightOff, main.unlockLight, gaming.nice, gaming.perfect, gaming.amazing, gameMgr.speedEffect };
        var names = shown.Where(x => x.activeInHierarchy).Select(x => x.name).ToArray();
        if (names.Length > 0) o.AppendLine("  shown: " + string.Join(", ", names));
        return o.ToString();
    }

    /// <summary>
    /// E.g. pips coloured white, white and gray give "##-".
    /// </summary>
    static string Pips(Image[] pips) => new string(pips.Select(p => p.color.Equals(Color.white) ? '#' : '-').ToArray());

    /// <summary>
    /// Only exact matches count: white, gray and the HUD warning colour; any other colour, the
    /// orange score colours included, reads as dim.
    /// </summary>
    string Name(Color c)
    {
        if (c.Equals(Color.white)) return "white";
        if (c.Equals(Color.gray)) return "gray";
        if (c.Equals(gaming.warning)) return "warning";
        return "dim";
    }
}
