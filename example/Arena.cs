// The host's part of Unity for the arena scene "2dGameScene", on the stand-in engine in stubs/UnityEngine:
// builds in code the objects and inspector values that the scripts use (no scene or prefab file; blank
// placeholder sprites), runs the frames, takes the person's actions and prints the screen as text.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Arena
{
    /// <summary>
    /// Thirty names, as many as the spawn points and ranking rows built below; Build gives
    /// GameSceneManager a new List copied from this array, so the array itself stays as written.
    /// </summary>
    static readonly string[] names =
    {
        "Aoi", "Bram", "Cleo", "Dax", "Emi", "Finn", "Gus", "Hana", "Ivo", "Juno", "Kai", "Lumi", "Milo", "Nia", "Otto",
        "Pia", "Quin", "Rei", "Sol", "Taro", "Uma", "Vik", "Wren", "Xia", "Yuki", "Zed", "Ada", "Bo", "Cy", "Dee",
    };

    public static GameSceneManager Manager => GameObject.FindGameObjectWithTag("gamescene").GetComponent<GameSceneManager>();

    /// <summary>Builds the scene for the game mode ("vs" or "score") and runs its first frame.</summary>
    public static void Open(string gamemode)
    {
        // The builder is registered again on each Open, so the closure carries this call's
        // gamemode; LoadScene then clears every object and runs the builder through Host.Load.
        Host.scenes["2dGameScene"] = () => Build(gamemode);
        SceneManager.LoadScene("2dGameScene");
        Host.Frame();
    }

    /// <summary>One action: start, wait S, down X Y, move X Y, up, home or show. Show returns the screen; the rest null.</summary>
    public static string Do(string line)
    {
        // RemoveEmptyEntries lets words be split by several spaces. A blank line gives no words,
        // so FirstOrDefault gives null, no case matches and the line is reported as unknown.
        var words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        // Parsed with the invariant culture, so "0.5" reads the same under any system locale; a
        // missing word throws IndexOutOfRangeException and a bad one FormatException, and both are
        // caught below.
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        try
        {
            switch (words.FirstOrDefault())
            {
                case "start": Manager.readysetting(); return null;
                // Seconds become frames at 60 a second, rounded: "wait 1.5" runs 90 frames, and
                // "wait 0.005" runs none because 0.3 rounds to 0.
                case "wait": for (int i = (int)System.Math.Round(Number(1) * 60); i > 0; i--) Host.Frame(); return null;
                case "down":
                // Only sets the finger; no frame runs here, so scripts see the press or move on
                // the next frame that wait runs. GetKeyDown is true only on the first such frame,
                // because each frame ends by copying the held state into heldBefore.
                case "move": Host.Finger(true, new Vector2(Number(1), Number(2))); return null;
                case "up": Host.Finger(false, Input.mousePosition); return null;
                case "home": Manager.OnClickReturnHome(); Host.Frame(); return null;
                case "show": return Show();
            }
        }
        catch (System.Exception e) when (e is System.FormatException || e is System.IndexOutOfRangeException) { }
        // Reached by an unknown word, a blank line or a bad or missing number. A FormatException
        // or IndexOutOfRangeException thrown inside the game's own methods called above lands here
        // too; any other exception is not caught.
        System.Console.Error.WriteLine("unknown action: " + line);
        return null;
    }

    /// <summary>Each active UI Text as "name: text", then each active TextMesh with its position.</summary>
    public static string Show() => string.Join("\n",
        Object.FindObjectsOfType<Text>().Select(t => t.name + ": " + t.text).Concat(
        Object.FindObjectsOfType<TextMesh>().Select(t => t.name + ": " + t.text + " at " + (Vector2)t.transform.position)));

    /// <summary>
    /// Transform types go to the constructor so that one, such as RectTransform, becomes the
    /// transform. Other parts are added only after SetActive, so scripts on an object made inactive
    /// get no OnDisable while building. Passing false to SetParent keeps the local position at
    /// zero, which puts the object on its parent.
    /// </summary>
    static GameObject Make(string name, GameObject parent, bool active, params System.Type[] parts)
    {
        var g = new GameObject(name, parts.Where(typeof(Transform).IsAssignableFrom).ToArray());
        g.SetActive(active);
        if (parent != null) g.transform.SetParent(parent.transform, false);
        foreach (var part in parts) if (!typeof(Transform).IsAssignableFrom(part)) g.AddComponent(part);
        return g;
    }

    /// <summary>
    /// Always active itself; Show still lists it only while every parent panel is active, since
    /// FindObjectsOfType skips objects inactive in the hierarchy.
    /// </summary>
    static Text Label(string name, GameObject parent, string text = "")
    {
        var label = Make(name, parent, true, typeof(Text)).GetComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>The player and the rivals: a round head 0.12 across its radius, moved by its Rigidbody2D.</summary>
    static GameObject Character(string name, string tag, System.Type script)
    {
        // Built inactive, so neither Start nor the physics steps reach it until it or a copy is
        // activated.
        var g = Make(name, null, false, script, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(CircleCollider2D));
        g.tag = tag;
        g.transform.localScale = new Vector3(0.046f, 0.046f, 0);
        // The collider's reach is the radius times the x scale: 2.6 × 0.046 = 0.1196.
        g.GetComponent<CircleCollider2D>().radius = 2.6f;
        return g;
    }

    static void Build(string gamemode)
    {
        // Prefabs, inactive, for Instantiate to copy.
        var drop = Make("drop", null, false, typeof(ChaceChara), typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(CapsuleCollider2D), typeof(CircleCollider2D));
        drop.transform.localScale = new Vector3(0.046f, 0.046f, 0);
        // The physics treats the capsule as a box, with half sizes 4 × 0.046 / 2 = 0.092 and 5 ×
        // 0.046 / 2 = 0.115.
        drop.GetComponent<CapsuleCollider2D>().size = new Vector2(4, 5);
        drop.GetComponent<CircleCollider2D>().radius = 2.6f;
        var chace = drop.GetComponent<ChaceChara>();
        // plusone is not a child of drop, so every copy Instantiate makes of drop points at this
        // one plusone. light1 and light2 are children, so each copy of drop gets its own pair.
        chace.plusone = Make("plusone", null, false, typeof(SpriteRenderer));
        chace.light1 = Make("light1", drop, false, typeof(SpriteRenderer));
        chace.light2 = Make("light2", drop, false, typeof(SpriteRenderer));

        var nameTag = Make("myname", null, false, typeof(MyName));
        Make("count", nameTag, true, typeof(TextMesh)).transform.localPosition = new Vector3(0, -0.25f, 0);
        Make("name", nameTag, true, typeof(TextMesh)).transform.localPosition = new Vector3(0, 0.25f, 0);
        var crownOb = Make("crown", nameTag, true, typeof(crown), typeof(SpriteRenderer));
        crownOb.transform.localPosition = new Vector3(0, 0.45f, 0);
        crownOb.transform.localScale = new Vector3(0.12f, 0.12f, 1);

        var readerChara = Character("readerChara", "Player", typeof(ReaderChara));
        var playerScript = readerChara.GetComponent<ReaderChara>();
        playerScript.namePrefab = nameTag;
        playerScript.myChildSpren = Make("face", readerChara, true, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        var readerAI = Character("readerAI", "AI", typeof(ReaderAI));
        readerAI.GetComponent<ReaderAI>().namePrefab = nameTag;
        // ReaderAI.Start calls GiveBirth this many times, so each rival starts with two followers.
        readerAI.GetComponent<ReaderAI>().bornCount = 2;

        // Made active after the prefabs; Manager and ReaderAI.Start both find it by its
        // "gamescene" tag.
        var gm = Make("GameSceneManager", null, true, typeof(GameSceneManager)).GetComponent<GameSceneManager>();
        gm.tag = "gamescene";
        gm.gamemode = gamemode;
        gm.drop = drop;
        gm.mynamepre = nameTag;
        gm.readerChara = readerChara;
        gm.readerAI = readerAI;
        gm.sprites = Enumerable.Range(0, 57).Select(i => Resources.Load<Sprite>("emoji" + i)).ToArray();
        gm.skullSp = Resources.Load<Sprite>("skull");
        gm.randomnameG = new List<string>(names);
        // ReaderAI reads homema.seiseiChara.name to count the player's kills, so this object has
        // to exist; seiseiChara is not set here.
        gm.homema = Make("HomeSceneManager", null, true, typeof(HomeSceneManager)).GetComponent<HomeSceneManager>();
        Make("Main Camera", null, true, typeof(KoteiCamera)).tag = "MainCamera";

        // 30 spawn points, 2 apart, inside the pickup circle; walls around the arena.
        for (int i = 0; i < 30; i++)
        {
            var area = Make("respornArea", null, true, typeof(respornArea), typeof(CircleCollider2D));
            // Six columns and five rows: i % 6 * 2 - 5 gives x from -5 to 5 and i / 6 * 2 - 4
            // gives y from -4 to 4. For example, i = 7 lands at (-3, -2), and the farthest point,
            // (5, 4), is about 6.4 from the centre.
            area.transform.position = new Vector3(i % 6 * 2 - 5, i / 6 * 2 - 4, 0);
            gm.respornPos.Add(area);
        }
        // Each wall is 1 thick and 21 long and sits at ±10, so its inner face is at ±9.5 and the
        // four walls overlap at the corners.
        foreach (var (x, y, width, height) in new[] { (0, 10, 21, 1), (0, -10, 21, 1), (10, 0, 1, 21), (-10, 0, 1, 21) })
        {
            var side = Make("wall", null, true, typeof(wall), typeof(BoxCollider2D));
            side.tag = "wall";
            side.transform.position = new Vector3(x, y, 0);
            side.GetComponent<BoxCollider2D>().size = new Vector2(width, height);
        }

        // The UI: each panel holds its own texts.
        var canvas = Make("Canvas", null, true);
        gm.readyUI = Make("readyUI", canvas, false);
        gm.readyText = Label("readyText", gm.readyUI, "READY");
        gm.gameUI = Make("gameUI", canvas, false);
        gm.first = Label("first", gm.gameUI);
        gm.second = Label("second", gm.gameUI);
        gm.third = Label("third", gm.gameUI);
        gm.myscoreob = Make("myscoreob", gm.gameUI, false);
        gm.myscore = Label("myscore", gm.myscoreob);
        gm.crownFirst = Make("crownFirst", gm.gameUI, false, typeof(Image));
        gm.crownSecond = Make("crownSecond", gm.gameUI, false, typeof(Image));
        gm.crownThird = Make("crownThird", gm.gameUI, false, typeof(Image));
        gm.killcounttext = Label("killcounttext", gm.gameUI, "kill x 0");
        gm.timeUI = Make("timeUI", canvas, true);
        gm.timerText = Label("timerText", gm.timeUI, "01:00");

        // The RectTransform is passed to the constructor by Make and so becomes the transform,
        // which the cast to RectTransform below needs.
        gm.fivecountOb = Make("fiveCount", canvas, false, typeof(RectTransform), typeof(fiveCount), typeof(Text));
        var five = gm.fivecountOb.GetComponent<fiveCount>();
        five.mytext = gm.fiveCount = gm.fivecountOb.GetComponent<Text>();
        five.myrect = (RectTransform)gm.fivecountOb.transform;
        gm.fiveCount.text = "30";

        gm.yubiOb = Make("yubiOb", canvas, false, typeof(fingerMove), typeof(Animator), typeof(Image));
        gm.yubiOb2 = Make("yubiOb2", canvas, false, typeof(Image));
        var finger = gm.yubiOb.GetComponent<fingerMove>();
        finger.animator = gm.yubiOb.GetComponent<Animator>();
        finger.yubi = gm.yubiOb;
        finger.hatinozi = gm.yubiOb2;
        finger.gamema = gm;

        gm.totyuuPanel = Make("totyuuPanel", canvas, false);
        gm.totyuuRank = Label("totyuuRank", gm.totyuuPanel, "#30");
        gm.totyuuRank2 = Label("totyuuRank2", gm.totyuuPanel, "#30");
        gm.killedName = Label("killedName", gm.totyuuPanel);
        gm.scoreModeGameOverUI = Make("scoreModeGameOverUI", canvas, false);
        gm.totyuuscore = Label("totyuuscore", gm.scoreModeGameOverUI, "0");
        gm.totyuuscore2 = Label("totyuuscore2", gm.scoreModeGameOverUI, "0");

        gm.finalPanel = Make("finalPanel", canvas, false);
        gm.finalrank = Label("finalrank", gm.finalPanel, "#30");
        gm.finalrank2 = Label("finalrank2", gm.finalPanel, "#30");
        gm.finalscore = Label("finalscore", gm.finalPanel);
        gm.finalscore2 = Label("finalscore2", gm.finalPanel);
        gm.killtext = Label("killtext", gm.finalPanel);
        gm.killtext2 = Label("killtext2", gm.finalPanel);
        gm.playerSp = Make("playerSp", gm.finalPanel, true, typeof(Image)).GetComponent<Image>();
        var board = Make("allrakingOb", gm.finalPanel, true, typeof(RectTransform));
        gm.allrakingObRect = (RectTransform)board.transform;
        // 30 rows, 100 apart; children 2, 3 and 4 are the sprite, the score and the name.
        for (int i = 0; i < 30; i++)
        {
            var row = Make("row", board, true, typeof(RectTransform), typeof(Image));
            // Row i sits 100 × i below the board, so row 29 is at -2900, and row i's label reads
            // "#" followed by i + 1.
            row.transform.localPosition = new Vector3(0, -100 * i, 0);
            Label("rank", row, "#" + (i + 1));
            Make("frame", row, true, typeof(Image));
            Make("sprite", row, true, typeof(Image));
            Label("score", row);
            Label("name", row);
            // The three lists are filled in step, so index i in Allranking, rankingIma and allrect
            // is always the same row.
            gm.Allranking.Add(row);
            gm.rankingIma.Add(row.GetComponent<Image>());
            gm.allrect.Add((RectTransform)row.transform);
        }
    }
}
