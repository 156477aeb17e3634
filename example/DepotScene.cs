// The host's "New depot" and "Gift" scenes, and the trains they offer.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes {
    /// <summary>The trains, with the names they are shown by: one a depot track and a skin each, in this order.</summary>
    static readonly (string id, string name, string country, string year, bool available)[] trains = {
        ("model1", "Model 1", "uk", "1830", true), ("hst", "High Speed Train", "uk", "1976", true),
        ("rabe", "Mountain Railcar", "switzerland", "1938", false), ("ice", "Intercity Express", "germany", "1991", true),
    };

    /// <summary>
    /// Each TrainInfo copies one row of the trains table and takes its index from that row's
    /// position, so index 0 is "model1" and index 3 is "ice". The rabe row keeps available = false.
    /// Both depot and gift call this, so the two scenes get the same list.
    /// </summary>
    static TrainsController trainsController(GameObject g) {
        var c = g.AddComponent<TrainsController>();
        c.trains = trains.Select((t, i) => new TrainInfo { index = i, id = t.id, title = t.name, country = t.country, year = t.year, available = t.available }).ToArray();
        return c;
    }

    /// <summary>
    /// Builds the whole scene. The Done button, the Skin buttons and each track's Pick object are
    /// what a script can click or tap.
    /// </summary>
    static void depot() {
        cameraRig(new Vector3(0, 20, 0), 6, interactableLayer);
        loop("Depot track", v(0, 0), 10, 6);
        var canvas = screenCanvas();
        // The TrainsController goes on this same object. The tracks array is built in table order,
        // so tracks[i] holds the train from trains[i].
        var controller = obj("Depot").AddComponent<DepotController>();
        set(controller, "trainsController", trainsController(controller.gameObject));
        set(controller, "tracks", trains.Select((t, i) => depotTrack(i, t.id, t.country, t.year)).ToArray());
        var info = ui("Train info", canvas);
        info.AddComponent<Pop>();
        var trainInfo = info.AddComponent<DepotTrainInfo>();
        set(trainInfo, "title", text("Train title", info));
        set(trainInfo, "country", text("Train country", info));
        set(trainInfo, "year", text("Train year", info));
        set(trainInfo, "countryFlag", ui("Flag", info).AddComponent<Image>());
        info.SetActive(false);
        set(controller, "trainInfo", trainInfo);
        // The fade starts both transparent (alpha 0) and inactive.
        var fade = ui("Fade out", canvas);
        set(controller, "fadeout", fade.AddComponent<Fade>());
        fade.GetComponent<CanvasGroup>().alpha = 0;
        fade.SetActive(false);
        // The Done button calls the controller's "done" method.
        button("Done", canvas, controller, "done").gameObject.AddComponent<DropIn>();

        // The seven trophies sit at x = i * 2 - 8 for i from 1 to 7, giving -6, -4, … 6, all at z
        // = 8.
        var trophies = obj("Trophies").AddComponent<TrophiesController>();
        set(trophies, "worldController", trophies.gameObject.AddComponent<WorldController>());
        set(trophies, "bronze", new Material("Bronze"));
        set(trophies, "silver", new Material("Silver"));
        set(trophies, "gold", new Material("Gold"));
        set(trophies, "trophies", Enumerable.Range(1, 7).Select(i => renderer(obj("Trophy " + i, trophies.gameObject, v(i * 2 - 8, 8)), "Trophy")).ToArray());

        var dialog = ui("Active train dialog", canvas);
        // Fade switches the dialog off once it fades out.
        dialog.AddComponent<Fade>().disableOnFadeOut = true;
        var active = dialog.AddComponent<ActiveTrainDialog>();
        // i is passed as a value when the listener is added, so "Skin 1" sends 0 and "Skin 4"
        // sends 3. There is one button per train.
        for (int i = 0; i < trains.Length; i++) button("Skin " + (i + 1), dialog).onClick.AddPersistentListener(active, "selectSkin", i);
    }

    static DepotTrack depotTrack(int index, string id, string country, string year) {
        // Index 0 becomes "Depot track 1" at x = -4.5. Later tracks step 3 units, giving -1.5, 1.5
        // and 4.5, so the row is centred on x = 0.
        var g = obj("Depot track " + (index + 1), null, v(index * 3 - 4.5f, 0));
        var track = g.AddComponent<DepotTrack>();
        set(track, "closedDoor", obj("Closed door", g, v(0, 3)));
        set(track, "openDoor", obj("Open door", g, v(0, 3)));
        var t = obj("Depot " + id, g);
        t.AddComponent<DepotTrainInteract>();
        t.AddComponent<AudioSource>();
        var appear = t.AddComponent<TrainAppear>();
        // The appear effect uses a distance of 4 and a duration of 1.
        appear.distance = 4;
        appear.duration = 1;
        set(t.AddComponent<TrainSelect>(), "size", 0.2f);
        set(t.GetComponent<TrainSelect>(), "duration", 0.3f);
        var train = t.AddComponent<DepotTrain>();
        train.id = id;
        train.title = "train " + id;
        train.country = country;
        train.year = year;
        // Each train gets its own Sprite named after its country, so two "uk" trains get two
        // separate sprites with the same name.
        train.countryFlag = new Sprite { name = "Flag " + country };
        // Pick sits on the interactable layer that cameraRig was given, and its 2×2×4 box is the
        // area a tap hits.
        var pick = obj("Pick", t);
        pick.layer = interactableLayer;
        box(pick, new Vector3(2, 2, 4));
        pick.AddComponent<PickTrain>();
        track.train = train;
        return track;
    }

    /// <summary>
    /// The gift scene builds everything up front. The Open button, train, name, coins and count
    /// label start hidden.
    /// </summary>
    static void gift() {
        cameraRig(new Vector3(0, 20, 0), 6, interactableLayer);
        var canvas = screenCanvas();
        var g = obj("Gift scene");
        g.AddComponent<AudioSource>();
        var control = g.AddComponent<GiftSceneControl>();
        set(control, "trainsController", trainsController(g));
        set(control, "gift", obj("Gift").AddComponent<Animator>());
        var open = button("Open", canvas, control, "openGift");
        set(control, "openButton", open.gameObject.AddComponent<Pop>());
        set(open.gameObject.AddComponent<Pulse>(), "trigger", 2);
        label("Open text", open.gameObject, "gift open");
        open.gameObject.SetActive(false);
        obj("Flash before camera").AddComponent<FlashBeforeCamera>().newXPosition = 100;
        var flash = ui("Flash", canvas);
        set(control, "flash", flash.AddComponent<Fade>());
        flash.SetActive(false);
        set(control, "giftOpenSound", obj("Gift open sound").AddComponent<AudioSource>());
        var train = obj("Gift train");
        // The ConstantForce is added disabled, so the train stays still until something enables
        // it.
        train.AddComponent<ConstantForce>().enabled = false;
        set(control, "wagons", Enumerable.Range(1, 2).Select(w => {
            // The two wagons sit at z = -3 and z = -6 under the gift train.
            var wagon = obj("Gift wagon " + w, train, v(0, -w * 3));
            wagon.AddComponent<Animator>();
            // Skin children are numbered from 0, unlike the depot dialog's "Skin 1"…. Each wagon
            // gets one per train.
            for (int i = 0; i < trains.Length; i++) obj("Skin " + i, wagon).AddComponent<AudioSource>();
            return wagon.AddComponent<TrainSkin>();
        }).ToArray());
        train.SetActive(false);
        set(control, "train", train);
        var name = text("Train name", canvas);
        name.gameObject.SetActive(false);
        set(control, "trainName", name);
        var coins = obj("Coins");
        for (int i = 0; i < 3; i++) {
            var coin = obj("Gift coin " + i, coins);
            coin.AddComponent<AudioSource>();
            coin.AddComponent<Rigidbody>();
            coin.AddComponent<GiftCoin>();
        }
        coins.SetActive(false);
        set(control, "coins", coins);
        var count = text("Coins count", canvas);
        // The count label is set to count to 1000 and starts inactive.
        count.gameObject.AddComponent<GiftCoinsLabel>().countTo = 1000;
        label("Coins title", count.gameObject, "gift coins");
        count.gameObject.SetActive(false);
        set(control, "countLabel", count.gameObject);
        var wagonOfCoins = obj("Coins wagon");
        // FreezeAll keeps the coins wagon's Rigidbody fixed in place, and its ConstantForce starts
        // disabled.
        wagonOfCoins.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
        wagonOfCoins.AddComponent<ConstantForce>().enabled = false;
        set(control, "coinsWagon", wagonOfCoins);
        set(control, "coinsLabel", text("Coins", canvas).gameObject.AddComponent<NumberLabel>());
        set(control, "background", obj("Background").AddComponent<GiftSceneBackground>());
        set(control, "drums", obj("Drums").AddComponent<AudioSource>());
        set(control, "winMusic", obj("Win music").AddComponent<AudioSource>());
    }
}
