/*
 * Drives the arena scene through text commands sent to Arena.Do (start, wait, down, move, up,
 * home) and then checks the scene manager, the characters and PlayerPrefs. Each test opens a mode
 * with UnityEngine.Random seeded to 1 and presses start. Most tests then wait in steps of 0.0167
 * seconds, about one frame at 60 per second, until the manager's start flag is set. Helpers reach
 * the player and the AI rivals through the manager, push objects into the wall at x = 10, and
 * steer with a drag from screen point (500, 500).
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The jobs of the arena scene, played through the example's scene and actions.</summary>
public class ArenaTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this runs before every one: clearing
    /// PlayerPrefs keeps a high score or rank saved by one test from reaching the next.
    /// </summary>
    public ArenaTests()
    {
        PlayerPrefs.DeleteAll();
        Host.Finger(false, new Vector2(0, 0));
    }

    static GameSceneManager Open(string mode)
    {
        // Seeding with 1 repeats the same random sequence on every run, so whatever the scene
        // draws from UnityEngine.Random comes out the same each time, which the exact counts and
        // ranks below rely on.
        Random.InitState(1);
        Arena.Open(mode);
        return Arena.Manager;
    }

    /// <summary>Presses start and plays until the match begins.</summary>
    static GameSceneManager Started(string mode)
    {
        var gm = Open(mode);
        // Start only begins the countdown; the loop waits in frame-sized steps until the manager's
        // start flag turns true, which is still false 1.1 seconds in.
        Arena.Do("start");
        while (!gm.start) Wait(0.0167);
        return gm;
    }

    /// <summary>
    /// The invariant culture makes the command carry a dot as decimal separator, e.g. "wait
    /// 0.0167", whatever the machine's locale.
    /// </summary>
    static void Wait(double seconds) => Arena.Do("wait " + seconds.ToString(CultureInfo.InvariantCulture));

    static GameObject Player => Arena.Manager.homema.seiseiChara;
    static ReaderChara Reader => Player.GetComponent<ReaderChara>();
    /// <summary>
    /// ToList takes a snapshot, so loops that knock rivals out while iterating do not walk
    /// _liveChara as it shrinks.
    /// </summary>
    static IEnumerable<ReaderAI> Rivals(GameSceneManager gm) => gm._liveChara.Where(c => c.tag == "AI").Select(c => c.GetComponent<ReaderAI>()).ToList();

    static void IntoWall(GameObject chara)
    {
        // x = 10 is where the tests expect the wall; the 0.05-second wait lets the contact take
        // effect.
        chara.transform.position = new Vector3(10, 0, 0);
        Wait(0.05);
    }

    /// <summary>A drag from the middle of the screen, as a person steers.</summary>
    static void Drag(float x, float y)
    {
        // Releases any held touch, presses at (500, 500) and moves 100 screen units per unit of x
        // and y, so Drag(2, 0) ends with "move 700 500".
        Arena.Do("up");
        Wait(0.0167);
        Arena.Do("down 500 500");
        Wait(0.0167);
        Arena.Do(System.FormattableString.Invariant($"move {500 + x * 100} {500 + y * 100}"));
    }

    [Theory]
    [InlineData("vs", 29)]
    [InlineData("score", 25)]
    public void StartPlacesEveryoneAndScattersPickups(string mode, int rivals)
    {
        var gm = Open(mode);
        Arena.Do("start");
        // vs opens with 29 rivals and score with 25, so with the player there are 30 or 26 live
        // characters right after start.
        Assert.Equal(rivals + 1, gm._liveChara.Count);
        // Comparing positions as Vector2 ignores z, so no two characters may share a spawn point
        // in the plane.
        Assert.Equal(rivals + 1, gm._liveChara.Select(c => (Vector2)c.transform.position).Distinct().Count());
        Wait(1.1);
        // After 1.1 seconds the ready text already reads GO!, yet the match flag is still false.
        Assert.Equal("GO!", gm.readyText.text);
        Assert.False(gm.start);
        while (!gm.start) Wait(0.0167);
        // Once started, 110 pickups must lie active with no target, following no one.
        Assert.Equal(110, gm._poolDropChara.Count(d => d.activeSelf && d.GetComponent<ChaceChara>().target == null));
        Wait(0.5);
        Assert.True(gm.gameUI.activeSelf);
        Assert.False(gm.readyUI.activeSelf);
        // Only vs shows the clock; half a second after the start it reads 00:59, while score mode
        // keeps 01:00.
        Assert.Equal(mode == "vs", gm.timeUI.activeSelf);
        Assert.Equal(mode == "vs" ? "00:59" : "01:00", gm.timerText.text);
    }

    [Fact]
    public void ADragTurnsThePlayerItsWay()
    {
        Started("vs");
        var before = Player.transform.position;
        Drag(2, 0);
        Wait(0.5);
        // Drag(2, 0) points right, so the player's up axis must turn to about (1, 0), and the
        // player must have moved more than half a unit right in 0.5 seconds.
        Assert.InRange(Player.transform.up.x, 0.99f, 1.01f);
        Assert.True(Player.transform.position.x - before.x > 0.5f);
    }

    [Fact]
    public void EatingScoresAndGrowsTheTrailByGiveBirthsRule()
    {
        var gm = Started("vs");
        Wait(0.1);
        // Picks a full-size (0.046) pickup that is not eaten and is more than one unit from the
        // player, so nothing eats it before it is moved onto the player.
        GameObject Pickup() => gm._poolDropChara.First(d => d.activeSelf && d.tag == "DropChara" && d.transform.localScale.x >= 0.046f
            && !d.GetComponent<ChaceChara>().eaten && Vector2.Distance(d.transform.position, Player.transform.position) > 1);
        var first = Pickup();
        first.transform.position = Player.transform.position;
        Wait(0.05);
        // One pickup moved onto the player raises the score to 4 and the trail to 3, and the eaten
        // pickup shrinks below 0.045.
        Assert.Equal(4, Reader.scoreCount);
        Assert.Equal(3, Reader.myChaceChara.Count);
        Assert.InRange(first.transform.localScale.x, 0f, 0.045f);
        // Once shrunk away it is disabled, which resets it for the pool; the pool may hand it out again at once.
        Wait(0.2);
        Assert.False(first.GetComponent<ChaceChara>().eaten);
        Assert.Equal(0.046f, first.transform.localScale.x);

        // Scores 3 to 9 each give a follower; from 10 on, only even scores do.
        for (int i = 0; i < 9; i++)
        {
            Pickup().transform.position = Player.transform.position;
            Wait(0.05);
        }
        // The nine further pickups take the score from 4 to 13.
        Assert.Equal(13, Reader.scoreCount);
        Assert.Equal(11, Reader.myChaceChara.Count);
    }

    [Fact]
    public void FollowersChaseInALineAndTurnIntoPickupsWhenTheirOwnerFalls()
    {
        Started("vs");
        Wait(1);
        var trail = Reader.myChaceChara.Select(f => f.GetComponent<ChaceChara>()).ToList();
        // Each follower must target the one before it, the first targets the player, and each
        // stays 0.1 to 0.35 units from its leader.
        for (int i = 0; i < trail.Count; i++)
        {
            var leader = i == 0 ? Player : trail[i - 1].gameObject;
            Assert.Same(leader, trail[i].target);
            Assert.Equal("ChaceChara", trail[i].tag);
            Assert.InRange(Vector2.Distance(trail[i].transform.position, leader.transform.position), 0.1f, 0.35f);
        }
        IntoWall(Player);
        // Once the player hits the wall, the whole trail is retagged DropChara.
        Assert.All(trail, f => Assert.Equal("DropChara", f.tag));
    }

    [Fact]
    public void PlayerKnockedOutInVersusModeShowsTheRivalAndSavesTheMatch()
    {
        var gm = Started("vs");
        // The saved values start below what this match gives: the high score 1 must become 3 and
        // MYEMOJI 10 must become 13, from the player's score of 3, and BEFORERANK 30, as all 30
        // characters are alive.
        PlayerPrefs.SetInt("HIGH SCORE", 1);
        PlayerPrefs.SetInt("MYEMOJI", 10);
        var rival = Rivals(gm).First();
        // Moving the player onto the rival's last follower knocks the player out, and the rival's
        // name is shown in killedName.
        Player.transform.position = rival.myChaceChara.Last().transform.position;
        Wait(0.05);
        Assert.False(Player.activeSelf);
        Assert.True(gm.totyuuPanel.activeSelf);
        Assert.Equal(rival.name, gm.killedName.text);
        Assert.Equal(3, PlayerPrefs.GetInt("HIGH SCORE", 0));
        Assert.Equal(13, PlayerPrefs.GetInt("MYEMOJI", 0));
        Assert.Equal(30, PlayerPrefs.GetInt("BEFORERANK", 0));
        Assert.False(GameObject.FindGameObjectWithTag("MainCamera").GetComponent<KoteiCamera>().enabled);
    }

    [Fact]
    public void PlayerKnockedOutInScoreModeCountsTheScoreUp()
    {
        var gm = Started("score");
        // A high score of 100 is above the player's 3, so it must stay; after 0.1 seconds the
        // score text shows 3 in colour (144, 255, 173).
        PlayerPrefs.SetInt("HIGH SCORE", 100);
        IntoWall(Player);
        Assert.True(gm.scoreModeGameOverUI.activeSelf);
        Wait(0.1);
        Assert.Equal("3", gm.totyuuscore.text);
        Assert.Equal(new Color32(144, 255, 173, 255), gm.totyuuscore2.color);
        Assert.Equal(100, PlayerPrefs.GetInt("HIGH SCORE", 0));
    }

    [Fact]
    public void KnockOutRankCountsTheRivalsStillAliveAndThePlayer()
    {
        var gm = Started("vs");
        // Walling all but the first four rivals leaves 4 rivals and the player, 5 live characters,
        // so the player's knock-out rank is #5, saved as BEFORERANK.
        foreach (var rival in Rivals(gm).Skip(4)) IntoWall(rival.gameObject);
        Assert.Equal(5, gm._liveChara.Count);
        IntoWall(Player);
        Wait(1);
        Assert.Equal("#5", gm.totyuuRank.text);
        Assert.Equal(5, PlayerPrefs.GetInt("BEFORERANK", 0));
    }

    [Fact]
    public void RivalsRoamEatAndFallOnThePlayersTrail()
    {
        var gm = Started("vs");
        Wait(3);
        var rivals = Rivals(gm);
        // After three seconds at least one rival must have eaten past a score of 3.
        Assert.Contains(rivals, r => r.scoreCount > 3);
        var victim = rivals.First();
        var followers = victim.myChaceChara.ToList();
        // Placing the rival on the player's last follower knocks it out: it moves from _liveChara
        // to deadChara, its name object hides, its trail turns into pickups and the kill text
        // reads kill x 1.
        victim.transform.position = Reader.myChaceChara.Last().transform.position;
        Wait(0.05);
        Assert.False(victim.gameObject.activeSelf);
        Assert.False(victim.myNameOb.activeSelf);
        Assert.DoesNotContain(victim.gameObject, gm._liveChara);
        Assert.Contains(victim.gameObject, gm.deadChara);
        Assert.All(followers, f => Assert.Equal("DropChara", f.tag));
        Assert.Equal("kill x 1", gm.killcounttext.text);
    }

    [Theory]
    [InlineData(1, 75)]
    [InlineData(3, 85)]
    [InlineData(4, 100)]
    public void TheLastRankSetsHowOftenRivalsGoForFood(int beforeRank, int randomMax)
    {
        // BEFORERANK from a previous match sets each rival's randomMax at start: rank 1 gives 75,
        // rank 3 gives 85 and rank 4 gives 100.
        PlayerPrefs.SetInt("BEFORERANK", beforeRank);
        var gm = Open("vs");
        Arena.Do("start");
        Assert.All(Rivals(gm), r => Assert.Equal(randomMax, r.randomMax));
    }

    [Fact]
    public void ScoreModeRivalsStartWithWeightedTrails()
    {
        var gm = Open("score");
        Arena.Do("start");
        Wait(0.1);
        var rivals = Rivals(gm);
        // Each rival starts with bornCount from 2 to 299 and a score one higher, and at least one
        // must start above 2.
        Assert.All(rivals, r => Assert.InRange(r.bornCount, 2, 299));
        Assert.All(rivals, r => Assert.Equal(r.bornCount + 1, r.scoreCount));
        Assert.Contains(rivals, r => r.bornCount > 2);
    }

    [Fact]
    public void LeaderboardShowsTheTopThreeAndThePlayersOwnRow()
    {
        var gm = Started("vs");
        Wait(1.6);
        // After 1.6 seconds Allscore must be sorted high to low, and the board rows pair it by
        // index with sortedChara.
        Assert.Equal(gm.Allscore.OrderByDescending(s => s), gm.Allscore);
        Assert.Equal("#1  ●x" + gm.Allscore[0] + "  " + gm.sortedChara[0].name, gm.first.text);
        Assert.Equal("#3  ●x" + gm.Allscore[2] + "  " + gm.sortedChara[2].name, gm.third.text);
        // Only the first three in sortedChara wear a crown; the player's crown comes from
        // ReaderChara, each rival's from its ReaderAI.
        var crowns = gm.sortedChara.Select(c => c.tag == "AI" ? c.GetComponent<ReaderAI>().myCrown : Reader.myCrown).ToList();
        Assert.All(crowns.Take(3), c => Assert.True(c.activeSelf));
        Assert.All(crowns.Skip(3), c => Assert.False(c.activeSelf));
        int rank = gm.sortedChara.IndexOf(Player) + 1;
        // The seeded run must leave the player below third, so its own row shows, with one space
        // after the rank where the top rows use two.
        Assert.True(rank > 3);
        Assert.True(gm.myscoreob.activeSelf);
        Assert.Equal("#" + rank + " ●x" + gm.Allscore[rank - 1] + "  Player", gm.myscore.text);
    }

    [Fact]
    public void TheClockCountsDownWithAPopupAtThirtyAndTheLastFiveSeconds()
    {
        var gm = Started("vs");
        // Timeline from the start: 00:58 at 1.5 s; no popup at 29.5 s, shown at 30.5 s, gone at
        // 32.5 s; shown with 5 at 54.5 s; 0 and 00:00 at 59.5 s.
        Wait(1.5);
        Assert.Equal("00:58", gm.timerText.text);
        Wait(28);
        Assert.False(gm.fivecountOb.activeSelf);
        Wait(1);
        Assert.True(gm.fivecountOb.activeSelf);
        Wait(2);
        Assert.False(gm.fivecountOb.activeSelf);
        Wait(22);
        Assert.True(gm.fivecountOb.activeSelf);
        Assert.Equal("5", gm.fiveCount.text);
        Wait(5);
        Assert.Equal("0", gm.fiveCount.text);
        Assert.Equal("00:00", gm.timerText.text);
    }

    [Fact]
    public void TimeUpRanksSurvivorsThenTheFallenLatestFirst()
    {
        var gm = Started("vs");
        // Every rival but the first is walled, 28 in all, in list order, so the last one walled is
        // the latest to fall.
        var fallen = Rivals(gm).Skip(1).Select(r => r.gameObject).ToList();
        foreach (var rival in fallen) IntoWall(rival);
        while (gm.start && !gm.finalPanel.activeSelf && Player.activeSelf)
        {
            // Steers toward the origin every half second to keep the player off the walls until
            // the final panel shows.
            Drag(-Player.transform.position.x, -Player.transform.position.y);
            Wait(0.5);
        }
        Assert.True(gm.finalPanel.activeSelf);
        Wait(1);
        int rank = gm.sortedChara.IndexOf(Player) + 1;
        Assert.Equal("#" + rank, gm.finalrank.text);
        Assert.Equal(Reader.scoreCount.ToString(), gm.finalscore.text);
        Assert.Equal("kill x " + gm.killcount, gm.killtext.text);
        Assert.Same(Player.GetComponent<SpriteRenderer>().sprite, gm.playerSp.sprite);
        // The player's row in the ranking is coloured (242, 80, 209).
        Assert.Equal(new Color32(242, 80, 209, 255), gm.rankingIma[rank - 1].color);
        Assert.Equal(gm.sortedChara.Select(c => c.name), gm.rankingName.Take(gm.sortedChara.Count).Select(t => t.text));
        fallen.Reverse();
        // With 28 fallen, the last 28 of the 30 rows hold them in reverse order of walling, and
        // every row after the survivors shows the skull sprite.
        Assert.Equal(fallen.Select(c => c.name), gm.rankingName.Skip(30 - fallen.Count).Select(t => t.text));
        Assert.All(gm.rankingChara.Skip(gm.sortedChara.Count), i => Assert.Same(gm.skullSp, i.sprite));

        float boardY = gm.allrakingObRect.localPosition.y;
        // Dragging from (100, 100) up to (100, 400) on the final panel must raise the full ranking
        // board.
        Arena.Do("up");
        Wait(0.1);
        Arena.Do("down 100 100");
        Wait(0.05);
        Arena.Do("move 100 400");
        Wait(0.1);
        Assert.True(gm.allrakingObRect.localPosition.y > boardY);
    }

    [Fact]
    public void PickupsKeepAppearingRegrowAndWallsRemoveThem()
    {
        var gm = Started("vs");
        Wait(1.5);
        // A pickup counts as lying when it is active, follows nothing and is not eaten.
        bool Lying(GameObject d) => d.activeSelf && d.GetComponent<ChaceChara>().target == null && !d.GetComponent<ChaceChara>().eaten;
        // Newly appeared pickups are still below full size 0.046; half a second later those still
        // lying must have grown to at least that size.
        var fresh = gm._poolDropChara.Where(d => Lying(d) && d.transform.localScale.x < 0.046f).ToList();
        Assert.NotEmpty(fresh);
        Wait(0.5);
        Assert.All(fresh.Where(Lying), d => Assert.True(d.transform.localScale.x >= 0.046f));
        var pickup = gm._poolDropChara.First(d => Lying(d) && d.tag == "DropChara");
        IntoWall(pickup);
        // After the wall the pickup must be inactive or away from x = 10, as the pool may already
        // have put it out again elsewhere.
        Assert.False(pickup.activeSelf && pickup.transform.position.x > 9);
    }

    [Fact]
    public void ReturnHomeBuildsTheSceneAfreshAndKeepsPlayerPrefs()
    {
        var gm = Started("vs");
        PlayerPrefs.SetInt("HIGH SCORE", 7);
        // home rebuilds the scene: Arena.Manager becomes a new manager with only the player live
        // before start, PlayerPrefs keeps the high score, and two seconds after start all 30
        // characters are live again.
        Arena.Do("home");
        Wait(0.05);
        var home = Arena.Manager;
        Assert.NotSame(gm, home);
        Assert.False(home.start);
        Assert.Single(home._liveChara);
        Assert.Equal(7, PlayerPrefs.GetInt("HIGH SCORE", 0));
        Arena.Do("start");
        Wait(2);
        Assert.True(home.start);
        Assert.Equal(30, home._liveChara.Count);
    }

    [Fact]
    public void TheTutorialFingerShuttlesAndHidesOnATouchAfterTheStart()
    {
        var gm = Open("vs");
        Arena.Do("start");
        Wait(0.1);
        Arena.Do("down 100 100");
        Wait(0.1);
        // Before the start a touch leaves the tutorial finger shown.
        Assert.True(gm.yubiOb.activeSelf);
        Arena.Do("up");
        // Scaled time stands still until the start, but the finger still turns back.
        var paused = new List<float>();
        while (!gm.start) { Wait(0.0167); paused.Add(gm.yubiOb.transform.position.x); }
        // The x must peak before the last sample, so the finger moved back while the start flag
        // was still false.
        Assert.True(paused.Max() > paused.Last());
        var xs = new List<float>();
        for (int i = 0; i < 60; i++)
        {
            Wait(0.0167);
            xs.Add(gm.yubiOb.transform.position.x);
        }
        // Over 60 frames the peak lies inside the run, so the finger went out and came back.
        Assert.True(xs.Max() > xs.First() && xs.Max() > xs.Last());
        Arena.Do("down 100 100");
        Wait(0.05);
        // A touch after the start hides both fingers.
        Assert.False(gm.yubiOb.activeSelf);
        Assert.False(gm.yubiOb2.activeSelf);
    }
}
