/*
 * Intro tests start the tutorial scene and follow its hints as the player stops and restarts the
 * intro train. start returns the TutorialController after one frame, and alpha reads a named
 * object's CanvasGroup.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class IntroTests {
    static TutorialController start() {
        Game.freshData();
        Game.launch("Intro");
        Game.run("wait 0.1");
        return Object.FindObjectOfType<TutorialController>();
    }

    static Text text => Game.find<Text>("Tutorial text");
    static float alpha(string name) => Host.find(name).GetComponent<CanvasGroup>().alpha;

    [Fact]
    public void aTapAfterTheHintSpeedsUpAndHintsAgainWhileTheTrainStaysStopped() {
        start();
        var train = Game.find<Train>("Intro train");
        Assert.Equal("Intro train", Camera.main.GetComponent<CameraHandler>().following.name);
        Game.run("wait 3.5");
        Assert.Equal("Tap the train to stop it", text.text);
        Assert.Equal(1, alpha("Tutorial text"));
        // Before the first tap the train runs at a third of the 0.1 speed checked later; the tap
        // stops it, restores 0.1 and hides the text until the next hint.
        Assert.Equal(0.1f / 3, train.speed, 4);
        Game.run("tap Intro train", "wait 1");
        Assert.True(train.stopped);
        Assert.Equal(0.1f, train.speed, 4);
        Assert.Equal(0, alpha("Tutorial text"));
        Game.run("wait 1.6");
        Assert.Equal("Tap the train again to start it", text.text);
        Assert.Equal(1, alpha("Hand"));
        Assert.Equal(1, alpha("Tutorial text"));
        Game.run("tap Intro train", "wait 1");
        Assert.False(train.stopped);
        Assert.Equal(0, alpha("Tutorial text"));
        Assert.Equal(0.1f, train.speed, 4);
    }

    [Fact]
    public void theEndDropsTheCameraAndLoadsTheLevelSelect() {
        start();
        // At 18.6 s the camera follows nothing and the text is hidden, yet the level select loads
        // only 0.4 s later.
        Game.run("wait 18.6");
        Assert.Null(Camera.main.GetComponent<CameraHandler>().following);
        Assert.Equal(0, alpha("Tutorial text"));
        Assert.Equal("Intro", Game.scene);
        Game.run("wait 0.4");
        Assert.Equal("Level select", Game.scene);
    }

    [Fact]
    public void startingTheRunningTrainChangesNothing() {
        var control = start();
        control.showText("intro welcome");
        Game.run("wait 1");
        // Starting a train that never stopped is expected to leave both the shown text and the
        // speed unchanged.
        control.onStartTrain();
        Game.run("wait 1");
        Assert.Equal(1, alpha("Tutorial text"));
        Assert.Equal(0.1f, Game.find<Train>("Intro train").speed, 4);
    }
}
