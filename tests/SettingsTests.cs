/*
 * Covers the Settings scene. The sound toggle is saved in Preferences and applied through
 * AudioListener.pause, even after the next launch. Other tests cover buttons that leave for other
 * scenes and purchase controls that stay hidden. Purchase flags must read false without a valid
 * signature.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests {
    /// <summary>
    /// The 0.1 s wait lets the scene start before its label is read or its buttons are clicked.
    /// </summary>
    static void launch() {
        Game.launch("Settings");
        Game.run("wait 0.1");
    }

    static string label => Game.find<Text>("Sound setting").text;

    [Fact]
    public void soundsToggleAndTheChoiceLastsIntoTheNextLaunch() {
        Game.freshData();
        launch();
        Assert.Equal("Sounds: on", label);
        Game.run("click Sounds");
        Assert.Equal("Sounds: off", label);
        Assert.False(Preferences.sounds);
        Assert.True(AudioListener.pause);
        // Clearing the pause by hand shows that launching a level applies the saved choice again;
        // a later Sounds click turns sound back on.
        AudioListener.pause = false;
        Game.launch("World 1-1");
        Game.run("wait 0.1");
        Assert.True(AudioListener.pause);
        launch();
        Game.run("click Sounds");
        Assert.False(AudioListener.pause);
    }

    [Fact]
    public void backAndReplayIntroLeave() {
        Game.freshData();
        launch();
        Game.run("click Back", "wait 0.1");
        Assert.Equal("Level select", Game.scene);
        launch();
        Game.run("click Replay intro", "wait 0.1");
        Assert.Equal("Intro", Game.scene);
    }

    [Fact]
    public void purchasesStayHiddenAndOff() {
        Game.freshData();
        launch();
        // Find skips inactive objects as well, so these assertions also hold if the objects exist
        // but are hidden.
        foreach (var name in new[] { "Remove ads", "Buy everything", "Restore purchases", "About us panel" })
            Assert.Null(GameObject.Find(name));
        Assert.False(Data.data().adsRemoved);
        Assert.False(Data.data().everythingUnlocked);
    }

    [Fact]
    public void theDialogClearsGainsGiftsAndCloses() {
        Game.freshData();
        launch();
        // Gain coins adds 1000 to the saved 5 and returns to Level select.
        Data.data().saveCoins(5);
        Game.run("click Gain coins", "wait 0.1");
        Assert.Equal("Level select", Game.scene);
        Assert.Equal(1005, Data.data().loadCoins());
        launch();
        Game.run("click Clear progress", "wait 0.1");
        Assert.Equal("Level select", Game.scene);
        Assert.Equal(0, Data.data().loadCoins());
        // Clear progress also resets coins to 0 and deletes saved keys such as sounds.
        Assert.False(PlayerPrefs.HasKey("sounds"));
        launch();
        Game.run("click Free gift", "wait 0.1");
        Assert.Equal("Gift", Game.scene);
        launch();
        // Close needs a longer wait of 0.6 s before the dialog is gone.
        Game.run("click Close", "wait 0.6");
        Assert.Null(GameObject.Find("Settings dialog"));
    }

    [Fact]
    public void aCopiedOrForgedPurchaseFlagReadsFalse() {
        Game.freshData();
        Engine.Reset();
        // Setting the stored flags directly, first with no signature and then with a made-up one,
        // does not turn them on.
        PlayerPrefs.SetInt("adsRemoved", 1);
        PlayerPrefs.SetInt("everythingUnlocked", 1);
        Assert.False(Data.data().adsRemoved);
        PlayerPrefs.SetString("iapSignature", "forged");
        Assert.False(Data.data().everythingUnlocked);
        // Even a well-formed base64 MD5 value, computed over a different device string, leaves
        // both flags false and World 2 locked.
        var otherDevice = Convert.ToBase64String(MD5.HashData(Encoding.UTF8.GetBytes("ayey" + "another-device" + "3")));
        PlayerPrefs.SetString("iapSignature", otherDevice);
        Assert.False(Data.data().adsRemoved);
        Assert.False(Data.data().everythingUnlocked);
        Assert.False(Data.data().worldIsUnlocked("World 2"));
    }
}
