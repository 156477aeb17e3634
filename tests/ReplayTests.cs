/*
 * Checks the GIF replay: a lost level shows a crash snapshot, Share writes replay.gif and prints
 * an Android share call, and the recorder's frame buffer stays bounded. Encoding runs off the main
 * thread, so the tests step frames in until and read printed output through output.
 */
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ReplayTests {
    static string gif => Path.Combine(Application.persistentDataPath, "replay.gif");

    /// <summary>Runs frames until the condition holds; the GIF is written on a worker thread in real time.</summary>
    static void until(Func<bool> condition) {
        // Polling gives up after 30 s of wall time, and the final assert then fails the test. The
        // 5 ms sleep gives the encoding thread time to run between frames.
        var clock = Stopwatch.StartNew();
        while (!condition() && clock.Elapsed.TotalSeconds < 30) {
            Engine.Frame();
            System.Threading.Thread.Sleep(5);
        }
        Assert.True(condition());
    }

    /// <summary>What the game prints while the action runs: the Android stand-in prints each call.</summary>
    static string output(Action<StringWriter> action) {
        // Console output goes into a writer that the action also receives, so it can poll what has
        // been printed so far. The previous writer is restored even if the action throws.
        var before = Console.Out;
        var writer = new StringWriter();
        Console.SetOut(writer);
        try { action(writer); } finally { Console.SetOut(before); }
        return writer.ToString();
    }

    [Fact]
    public void aLostLevelShowsTheCrashSnapshotAndSharesItsReplay() {
        Game.freshData();
        Game.launch("World 1-1");
        Game.run("wait 11.5");
        var texture = (RenderTexture)Game.find<RawImage>("Snapshot").texture;
        Assert.Equal(320, texture.width);

        var shared = output(printed => {
            Game.run("click Share");
            until(() => printed.ToString().Contains("startActivity"));
        });
        Assert.Contains("android.content.Intent.putExtra", shared);
        Assert.Contains("currentActivity.startActivity(android.content.Intent)", shared);
        using (var image = SixLabors.ImageSharp.Image.Load(gif))
            Assert.True(image.Frames.Count > 1);

        // A second Share click prints startActivity again, and Try again then deletes replay.gif.
        Assert.Contains("startActivity", output(printed => Game.run("click Share")));
        Game.run("click Try again", "wait 0.1");
        Assert.False(File.Exists(gif));
    }

    [Fact]
    public void theBufferKeepsOnlyTheLastFramesAndNothingWhilePaused() {
        Game.freshData();
        Game.launch("World 1-1");
        var recorder = Camera.main.GetComponent<Moments.Recorder>();
        int frames(string file) {
            string saved = null;
            // Each call adds another handler, steps frames until a saved path is reported, and
            // then counts the frames in that file.
            recorder.OnFileSaved += (id, path) => saved = path;
            recorder.Save(file);
            until(() => saved != null);
            using (var image = SixLabors.ImageSharp.Image.Load(saved))
                return image.Frames.Count;
        }
        Game.run("wait 8");
        // After 8 s the saved GIF is expected to hold exactly 45 frames.
        Assert.Equal(45, frames("full"));

        Game.launch("World 1-1");
        recorder = Camera.main.GetComponent<Moments.Recorder>();
        Game.run("wait 1");
        recorder.Pause();
        Game.run("wait 5");
        // About 1 s of recording followed by a 5 s pause yields 14 to 16 frames, so nothing is
        // captured while paused.
        Assert.InRange(frames("paused"), 14, 16);
    }
}
