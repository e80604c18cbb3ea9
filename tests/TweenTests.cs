/*
 * Each test builds a small scene around one LeanTween check script and wires its public fields. It
 * then advances the engine clock and reads positions, scales, light range or printed lines at
 * chosen moments, either mid-tween or after the end.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The LeanTween check scripts do what their comments say on the tween stand-in.
public class TweenTests : GameTest
{
    static GameObject Obj(string name) => new GameObject(name);

    [Fact]
    public void Testing243ScalesTheCubeInSequenceAndPulsesTheLight()
    {
        Testing243 script = null;
        Scene(() =>
        {
            script = Obj("t").AddComponent<Testing243>();
            script.cube1 = Obj("cube");
            script.light = Obj("light").AddComponent<Light>();
            script.light.range = 8;
        });
        // Running 0.1 seconds and then one frame lands mid-sequence, where the scale and the range
        // are checked against ranges.
        Engine.Run(0.1f);
        Engine.Frame();
        Assert.InRange(script.cube1.transform.localScale.x, 2.9f, 3.6f);
        Assert.InRange(script.light.range, 11.2f, 12f);
        Engine.Run(0.3f);
        // By 0.4 seconds the sequence has ended with a scale of 5.6 and the light back at its
        // range of 8.
        Assert.Equal(5.6f, script.cube1.transform.localScale.x, 3);
        Assert.Equal(8f, script.light.range, 3);
    }

    [Fact]
    public void Testing246MovesToXFiveInTwoSeconds()
    {
        GameObject go = null;
        Scene(() => { go = Obj("t"); go.AddComponent<Testing246>(); });
        Engine.Run(1f);
        // Halfway through the two seconds the x position lies between 2 and 3. After 2.1 seconds
        // in total it sits at 5.
        Assert.InRange(go.transform.position.x, 2f, 3f);
        Engine.Run(1.1f);
        Assert.Equal(5f, go.transform.position.x, 3);
    }

    [Fact]
    public void TestingColorTweeningReportsColoursFromRedToGreenWithItsParam()
    {
        Scene(() => Obj("t").AddComponent<TestingColorTweening>());
        Engine.Run(1.1f);
        // Only the lines containing "update:" are kept. Each must end with the parameter "obj:2",
        // the last must be pure green, and one must pass through a red of 0.5.
        string[] updates = Printed.Split('\n').Where(l => l.Contains("update:")).ToArray();
        Assert.True(updates.Length > 30);
        Assert.All(updates, l => Assert.EndsWith("obj:2", l.Trim()));
        Assert.Contains("RGBA(0.000, 1.000, 0.000, 1.000)", updates.Last());
        Assert.Contains(updates, l => l.Contains("RGBA(0.5"));
    }

    [Fact]
    public void TestingDescrFindsTheTweenOnlyWhileItRuns()
    {
        TestingDescr script = null;
        Scene(() => { script = Obj("t").AddComponent<TestingDescr>(); script.go = Obj("go"); });
        Engine.Frame();
        script.startTween();
        Engine.Run(0.5f);
        script.checkTweenDescr();
        Assert.Contains("isTweening:True", Printed);
        Assert.DoesNotContain("descr:\n", Printed.Replace("\r", ""));
        // At 1.1 seconds in total the tween has finished, so isTweening turns false and x has
        // reached 10.
        Engine.Run(0.6f);
        script.checkTweenDescr();
        Assert.Contains("isTweening:False", Printed);
        Assert.Equal(10f, script.go.transform.position.x, 3);
    }

    [Fact]
    public void TestingIssueKeepsBothMovesPausedUntilTheirKeys()
    {
        GameObject go = null;
        Scene(() => { go = Obj("t"); go.transform.position = new Vector3(1, 1, 1); go.AddComponent<TestingIssue>(); });
        Engine.Run(1f);
        // Both moves start paused, so the position is unchanged after a second.
        Assert.Equal(new Vector3(1, 1, 1), go.transform.position);
        Engine.KeyDown(KeyCode.A);
        // The A key resumes the move to x 100, and the D key later resumes the one back to 0.
        Engine.Run(2.1f);
        Assert.Equal(100f, go.transform.position.x, 3);
        Engine.KeyDown(KeyCode.D);
        Engine.Run(2.1f);
        Assert.Equal(0f, go.transform.position.x, 3);
    }

    [Fact]
    public void TestingIssue2HoldsTheMoveAtHalfwayUntilFiveUnscaledSecondsAndPunchesBack()
    {
        TestingIssue2 script = null;
        Scene(() =>
        {
            script = Obj("t").AddComponent<TestingIssue2>();
            script.go = Obj("go");
            script.go2 = Obj("go2");
        });
        Engine.Frame();
        // After the first frame the move is already held at the halfway point of z 50.
        Assert.Equal(50f, script.go.transform.position.z, 3);
        Engine.Run(4.5f);
        Assert.Equal(50f, script.go.transform.position.z, 3);
        // The hold ends only between 4.5 and 5.5 seconds. After that it prints "resuming" and z
        // goes past 50, while go2 is mid-punch.
        Engine.Run(1f);
        Assert.Contains("resuming", Printed);
        Assert.True(script.go.transform.position.z > 50.5f);
        Assert.NotEqual(1f, script.go2.transform.localScale.x);
        Engine.Run(10f);
        // Once everything ends, z is at 100 and the punch has returned go2 to a scale of one.
        Assert.Equal(100f, script.go.transform.position.z, 3);
        Assert.Equal(Vector3.one, script.go2.transform.localScale);
    }

    [Fact]
    public void TestingMaxTweensMovesTwentyCubesOnUnscaledTime()
    {
        Scene(() => Obj("t").AddComponent<TestingMaxTweens>());
        Engine.Run(3f);
        // The time scale stays 0, yet all 20 cubes, found by their MeshRenderer, reach x 100. So
        // their tweens run on unscaled time.
        Assert.Equal(0f, Time.timeScale);
        GameObject[] cubes = Engine.Objects.Where(o => o.GetComponent<MeshRenderer>() != null).ToArray();
        Assert.Equal(20, cubes.Length);
        Assert.All(cubes, c => Assert.Equal(100f, c.transform.position.x, 3));
    }
}
