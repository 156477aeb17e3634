// The visual effects on their own: each starts on an object that a scene shows for the first time.
using UnityEngine;
using Xunit;

public class EffectsTests {
    /// <summary>A new inactive object with the effect on it, in an empty scene.</summary>
    static T effect<T>(string name, bool ui = false) where T : Component {
        // Launching the empty scene resets the engine first, so each effect starts in a scene of
        // its own.
        Game.launch("Empty");
        var g = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        // The object stays inactive while the effect is added, so the test's later SetActive(true)
        // is its first enable.
        g.SetActive(false);
        return g.AddComponent<T>();
    }

    static T set<T>(T target, string field, object value) => Serialized.set(target, field, value);

    [Fact]
    public void aBobSwingsAroundTheRestTiltOfZ() {
        var bobbing = effect<Bobbing>("Tilted");
        bobbing.transform.localEulerAngles = new Vector3(10, 0, 20);
        bobbing.gameObject.SetActive(true);
        Game.run("wait 0.1");
        Assert.Equal(20, bobbing.transform.localEulerAngles.z, 3);
        // The rest tilt of 20 on z holds before any bob; a bob of 1 swings z past 30 within 0.1 s
        // and returns it to 20 by 0.3 s, with x left at 10.
        bobbing.StartBob(1);
        Game.run("wait 0.1");
        Assert.True(bobbing.transform.localEulerAngles.z > 30);
        Game.run("wait 0.2");
        Assert.Equal(20, bobbing.transform.localEulerAngles.z, 3);
        Assert.Equal(10, bobbing.transform.localEulerAngles.x, 3);
    }

    [Fact]
    public void popsMovesDropsAndShakesOnFirstEnableEndAtTheirAuthoredPlace() {
        var pop = effect<Pop>("Popper");
        pop.transform.localScale = new Vector3(2, 2, 2);
        set(pop, "trigger", 2);
        set(pop, "useInitialScale", true);
        set(pop, "curve", AnimationCurve.EaseInOut(0, 0, 1, 1));
        // Trigger 2 with the initial-scale option should end the pop near the authored scale of 2.
        pop.gameObject.SetActive(true);
        Game.run("wait 1");
        Assert.InRange(pop.transform.localScale.x, 1.9f, 2f);

        var move = effect<Move>("Mover", true);
        // The target is set before the first enable, and after a second the anchored position sits
        // exactly on it.
        move.target = new Vector2(100, 50);
        set(move, "trigger", 2);
        set(move, "curve", AnimationCurve.EaseInOut(0, 0, 1, 1));
        move.gameObject.SetActive(true);
        Game.run("wait 1");
        Assert.Equal(new Vector2(100, 50), ((RectTransform)move.transform).anchoredPosition);

        var drop = effect<DropIn3D>("Dropper");
        drop.transform.position = new Vector3(5, 0, 0);
        set(drop, "trigger", 2);
        set(drop, "curve", AnimationCurve.EaseInOut(0, 0, 1, 1));
        drop.gameObject.SetActive(true);
        Game.run("wait 0.1");
        // Early in the drop the object is far above its place; it then settles within a unit of y
        // 0 without moving on x.
        Assert.True(drop.transform.position.y > 50);
        Game.run("wait 1");
        Assert.Equal(5, drop.transform.position.x);
        Assert.InRange(drop.transform.position.y, 0f, 1f);

        var shake = effect<Shake>("Shaker");
        shake.transform.localPosition = new Vector3(5, 0, 0);
        set(shake, "trigger", 2);
        shake.gameObject.SetActive(true);
        Game.run("wait 1");
        // After the shake ends, the local position is back exactly where it was authored.
        Assert.Equal(new Vector3(5, 0, 0), shake.transform.localPosition);
    }

    [Fact]
    public void aClockRingTakesNewComponentsChangedWhileItsRangeWasEmpty() {
        var clock = effect<Clock>("Clock");
        clock.gameObject.SetActive(true);
        // A start after the end leaves the ring's range empty, so no mesh is built even after a
        // frame.
        clock.start = 0.5f;
        clock.end = 0.2f;
        Game.run("wait 0.1");
        Assert.Null(clock.GetComponent<MeshFilter>().sharedMesh);
        // The component count changed while the range is empty must still apply once the full
        // range returns: the test expects 42 vertices for 20 components.
        clock.components = 20;
        Game.run("wait 0.1");
        clock.start = 0;
        clock.end = 1;
        Game.run("wait 0.1");
        Assert.Equal(42, clock.GetComponent<MeshFilter>().sharedMesh.vertices.Length);
    }
}
