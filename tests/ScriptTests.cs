/*
 * Tests small scripts one at a time by building their objects by hand in an empty scene and
 * stepping the frame loop, 60 frames per simulated second. The assembly attribute runs test
 * classes one after another, since they share static engine state such as the loaded scene,
 * Time.timeScale and PlayerPrefs.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The small scripts, each on objects of its own, run by the stand-in's frame loop.</summary>
public class ScriptTests
{
    public ScriptTests()
    {
        // Loading an empty scene before each test gives a fresh scene, and the time scale goes
        // back to 1 so frames advance scaled time.
        Host.scenes["empty"] = () => { };
        SceneManager.LoadScene("empty");
        Time.timeScale = 1;
    }

    static void Frames(double seconds, Action each = null)
    {
        // Runs seconds × 60 frames, e.g. Frames(1) runs 60, calling each after every frame so a
        // test can sample a value.
        for (int i = 0; i < seconds * 60; i++)
        {
            Host.Frame();
            each?.Invoke();
        }
    }

    static GameObject Mover(string tag, Vector3 position, Vector2 velocity)
    {
        var mover = new GameObject("mover", typeof(Rigidbody2D), typeof(CircleCollider2D)) { tag = tag };
        mover.transform.position = position;
        mover.GetComponent<Rigidbody2D>().velocity = velocity;
        mover.GetComponent<CircleCollider2D>().radius = 0.1f;
        return mover;
    }

    [Fact]
    public void CrownSwingsAndTurnsBackPastTheLimitEitherWay()
    {
        var crownOb = new GameObject("crown", typeof(crown));
        crownOb.transform.localScale = new Vector3(0.12f, 0.12f, 1);
        // From 0.12, the scale's x must swing past zero both ways and peak near ±0.126 within
        // three seconds, so the crown flips and turns back at its limit.
        float least = 1, most = -1;
        Frames(3, () =>
        {
            least = Math.Min(least, crownOb.transform.localScale.x);
            most = Math.Max(most, crownOb.transform.localScale.x);
        });
        Assert.InRange(least, -0.129f, -0.123f);
        Assert.InRange(most, 0.123f, 0.129f);
    }

    [Fact]
    public void FiveCountPopsAndHidesOnItsFirstEnableAndGrowsAndStaysLater()
    {
        var ob = new GameObject("fiveCount", typeof(RectTransform));
        ob.SetActive(false);
        var five = ob.AddComponent<fiveCount>();
        five.mytext = ob.AddComponent<Text>();
        five.myrect = (RectTransform)ob.transform;
        ob.transform.localScale = new Vector3(0.7f, 0.7f, 1);

        ob.SetActive(true);
        // On the first enable the scale drops to 0, overshoots past 1.2 within half a second, and
        // the object turns itself off about 1.7 seconds in.
        Assert.Equal(0, ob.transform.localScale.x);
        float most = 0;
        Frames(0.5, () => most = Math.Max(most, ob.transform.localScale.x));
        Assert.True(most > 1.2f);
        Assert.True(ob.activeSelf);
        Frames(1.2);
        Assert.False(ob.activeSelf);

        ob.SetActive(true);
        // A second enable keeps the object shown, above 1.2 after three seconds.
        Frames(3);
        Assert.True(ob.activeSelf);
        Assert.True(ob.transform.localScale.x > 1.2f);
    }

    [Theory]
    [InlineData("Player", true)]
    [InlineData("AI", true)]
    [InlineData("ChaceChara", true)]
    [InlineData("DropChara", false)]
    public void RespornAreaTellsWhetherACharacterStandsInIt(string tag, bool counted)
    {
        var area = new GameObject("respornArea", typeof(respornArea), typeof(CircleCollider2D));
        // Player, AI and ChaceChara set tekiiru while their 0.1-radius collider overlaps the area
        // at the origin; DropChara never does, and moving to x = 3 clears it.
        var mover = Mover(tag, new Vector3(0, 0, 0), new Vector2(0, 0));
        Frames(0.1);
        Assert.Equal(counted, area.GetComponent<respornArea>().tekiiru);
        mover.transform.position = new Vector3(3, 0, 0);
        Frames(0.1);
        Assert.False(area.GetComponent<respornArea>().tekiiru);
    }

    [Theory]
    [InlineData("DropChara", false)]
    [InlineData("Player", true)]
    public void WallRemovesOnlyPickups(string tag, bool staysActive)
    {
        var side = new GameObject("wall", typeof(wall), typeof(BoxCollider2D)) { tag = "wall" };
        side.transform.position = new Vector3(2, 0, 0);
        // At 2 units per second from the origin the mover reaches the wall at x = 2 within the
        // one-second run; only the DropChara is switched off.
        var mover = Mover(tag, new Vector3(0, 0, 0), new Vector2(2, 0));
        Frames(1);
        Assert.Equal(staysActive, mover.activeSelf);
    }
}
