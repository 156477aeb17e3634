/*
 * Gift tests run the gift scene and check both gifts: a locked train while one remains, otherwise
 * 1000 coins, each followed by the scene the gift leads to.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GiftTests {
    [Fact]
    public void aLockedTrainIsTheGiftAndTheDepotFollows() {
        Game.freshData();
        Engine.Reset();
        Data.data().completedWorldId = "World 3";
        // The gift is given on load, before Open appears about two seconds in; opening shows it,
        // and the train or wagon later leaves under an enabled ConstantForce.
        Game.launch("Gift");
        Game.run("wait 0.1");
        Assert.True(Data.data().isTrainUnlocked("ice"));
        Assert.Equal(3, Preferences.skin);
        Assert.True(Data.data().worldIsCompleted("World 3"));
        Assert.Null(GameObject.Find("Open"));
        Game.run("wait 2", "click Open", "wait 1.2");
        Assert.Equal("Intercity Express", Game.find<Text>("Train name").text);
        Assert.True(Host.find("Gift wagon 1").transform.Find("Skin 3").gameObject.activeSelf);
        Assert.True(Host.find("Gift wagon 1").transform.Find("Skin 3").GetComponent<AudioSource>().isPlaying);
        Game.run("wait 3");
        Assert.True(Game.find<ConstantForce>("Gift train").enabled);
        Game.run("wait 3");
        Assert.Equal("New depot", Game.scene);
    }

    [Fact]
    public void withNoLockedTrainLeftCoinsAreTheGift() {
        Game.freshData();
        Engine.Reset();
        Data.data().setTrainUnlocked("ice", true);
        Game.launch("Gift");
        Game.run("wait 0.1");
        Assert.Equal(1000, Data.data().loadCoins());
        Game.run("wait 2", "click Open", "wait 4");
        // The count is shown with a thousands separator.
        Assert.Equal("1,000", Game.find<Text>("Coins count").text);
        Game.run("wait 2.5");
        Assert.True(Game.find<ConstantForce>("Coins wagon").enabled);
        // The coins wagon is expected to stay free only along z.
        Assert.Equal(RigidbodyConstraints.FreezeAll & ~RigidbodyConstraints.FreezePositionZ, Game.find<Rigidbody>("Coins wagon").constraints);
        Game.run("wait 3");
        Assert.Equal("Level select", Game.scene);
    }
}
