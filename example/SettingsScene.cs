// The host's "Settings" scene: the settings controls and the settings dialog.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes {
    /// <summary>
    /// Every control below is built under one screen canvas, and SettingsSceneControl receives each
    /// part through a named field.
    /// </summary>
    static void settings() {
        cameraRig(new Vector3(0, 20, 0), 5, interactableLayer);
        var canvas = screenCanvas();
        var control = canvas.AddComponent<SettingsSceneControl>();
        set(control, "soundSetting", text("Sound setting", canvas));
        button("Sounds", canvas, control, "toggleSounds");
        label("Back text", button("Back", canvas, control, "goToLevelSelect").gameObject, "settings back");
        label("Replay intro text", button("Replay intro", canvas, control, "replayIntro").gameObject, "settings replay intro");
        button("About us", canvas, control, "showAboutUs");
        set(control, "restorePurchasesButton", button("Restore purchases", canvas, control, "restorePurchases"));
        // The title, subtitle and price texts hang under the purchase button's own object, not the
        // canvas, so they move and hide with it.
        var removeAds = button("Remove ads", canvas, control, "removeAds");
        set(control, "buyRemoveAdsButton", removeAds);
        set(control, "removeAdsTitle", text("Remove ads title", removeAds.gameObject));
        set(control, "removeAdsSubtitle", text("Remove ads subtitle", removeAds.gameObject));
        set(control, "removeAdsPrice", text("Remove ads price", removeAds.gameObject));
        var buyAll = button("Buy everything", canvas, control, "buyItAll");
        set(control, "buyEverythingButton", buyAll);
        set(control, "buyEverythingTitle", text("Buy everything title", buyAll.gameObject));
        set(control, "buyEverythingSubtitle", text("Buy everything subtitle", buyAll.gameObject));
        set(control, "buyEverythingPrice", text("Buy everything price", buyAll.gameObject));
        // This is the only button made with no control or method.
        button("About us panel", canvas);
        var popup = ui("Popup", canvas);
        var message = popup.AddComponent<PopupMessage>();
        set(message, "titleLabel", text("Popup title", popup));
        set(message, "textLabel", text("Popup text", popup));
        // The popup's title and text are made and handed to PopupMessage first; the popup itself
        // then starts hidden.
        popup.SetActive(false);
        set(control, "popup", message);
        var wait = ui("Wait screen", canvas);
        // The wait screen starts hidden too.
        wait.SetActive(false);
        set(control, "waitScreen", wait);
        set(control, "winSound", ui("Win sound", canvas).AddComponent<AudioSource>());

        var dialog = ui("Settings dialog", canvas);
        dialog.AddComponent<Fade>().disableOnFadeOut = true;
        var d = dialog.AddComponent<SettingsDialog>();
        // These buttons call SettingsDialog and sit under the dialog, so fading it out takes them
        // along.
        button("Clear progress", dialog, d, "clearProgress");
        button("Gain coins", dialog, d, "gainCoins");
        button("Free gift", dialog, d, "freeGift");
        button("Intro", dialog, d, "intro");
        button("Close", dialog, d, "closeSettings");
    }
}
