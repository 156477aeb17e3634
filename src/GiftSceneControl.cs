/*
 * Start picks and applies the reward before the gift is opened. It marks any pending completed
 * world, unlocks a random locked train, or adds 1000 coins when none are locked. openGift plays
 * the opening and, 1.05 s in, reveals the reward through unlockTrain or getCoins, depending on
 * whether newTrain is null. Each reveal later loads the next scene, and all timing runs through
 * Dispatch.after on this component.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

// Script for controling the events in the gift scene.

public class GiftSceneControl : MonoBehaviour {
	[SerializeField] TrainsController trainsController;
	[SerializeField] Animator gift;
	[SerializeField] Pop openButton;
	[SerializeField] Fade flash;
	[SerializeField] AudioSource giftOpenSound;
	[SerializeField] TrainSkin[] wagons;
	[SerializeField] GameObject train;
	[SerializeField] Text trainName;
	[SerializeField] GameObject coins;
	[SerializeField] GameObject countLabel;
	[SerializeField] GameObject coinsWagon;
	[SerializeField] NumberLabel coinsLabel;
	[SerializeField] GiftSceneBackground background;
	[SerializeField] AudioSource drums;
	[SerializeField] AudioSource winMusic;

	TrainInfo newTrain;


	void Start() {
		Dispatch.after(this, 2f, delegate() {
			openButton.gameObject.SetActive(true);
		});

		Camera.main.GetComponent<CameraHandler>().closeness = 8f;
		Camera.main.GetComponent<CameraHandler>().setOverrideShadowDistance(5f);

		Data data = Data.data();
		coinsLabel.setValue(data.loadCoins());

		// Check if this is a completed world to show the new depot.
		if (data.completedWorldId != null) {
			data.setWorldCompleted(data.completedWorldId);
			data.completedWorldId = null;
		}

		// Preferences.skin switches the player to the new train right away, so leaving before
		// opening still keeps the unlock.
		newTrain = trainsController.randomLockedTrain();
		if (newTrain != null) {
			newTrain.setUnlocked(true);
			Preferences.skin = newTrain.index;
		} else {
			// No locked trains so give them some coins instead.
			data.saveCoins(data.loadCoins()+1000);
		}
	}

	public void openGift() {
		gift.Play("Gift open");
		giftOpenSound.Play();
		Dispatch.after(this, 1f, delegate() {
			flash.gameObject.SetActive(true);
		});
		Dispatch.after(this, 1.05f, delegate() {
			if (newTrain == null) {
				getCoins();
			} else {
				unlockTrain();
			}
			background.setExclamation();
			gift.gameObject.SetActive(false);
			flash.duration = 0.1f;
			flash.perform(0f, true);
			drums.gameObject.SetActive(false);
			winMusic.Play();
		});
	}

	void unlockTrain() {
		train.SetActive(true);
		trainName.text = newTrain.title;
		trainName.gameObject.SetActive(true);

		// Each wagon's animator is frozen and then restarted 0.1 s after the previous one, with a
		// sound 0.6 s after each start. Three wagons start at 0, 0.1 and 0.2 s and sound at 0.6,
		// 0.7 and 0.8 s.
		float delay = 0f;
		foreach (TrainSkin skin in wagons) {
			skin.setSkin(newTrain.index);
			Animator anim = skin.GetComponent<Animator>();
			anim.speed = 0f;
			Dispatch.after(this, delay, delegate() {
				anim.speed = 1f;
				Dispatch.after(this, 0.6f, delegate() {
					GetComponent<AudioSource>().Play();
				});
			});
			delay += 0.1f;
		}

		// wagons must hold at least one entry.
		wagons[0].playHonk();
		Dispatch.after(this, 3f, delegate() {
			train.GetComponent<ConstantForce>().enabled = true;
		});

		Dispatch.after(this, 6f, delegate() {
			// Go to the station.
			SceneManager.LoadScene("New depot");
		});
	}

	void getCoins() {
		coins.SetActive(true);
		countLabel.SetActive(true);

		Dispatch.after(this, 5f, delegate() {
			// Only the Z freeze bit is cleared and the other constraints stay, so the
			// ConstantForce can push the wagon along Z.
			coinsWagon.GetComponent<Rigidbody>().constraints &= ~RigidbodyConstraints.FreezePositionZ;
			coinsWagon.GetComponent<ConstantForce>().enabled = true;
		});

		Dispatch.after(this, 8f, delegate() {
			// Go to the station.
			SceneManager.LoadScene("Level select");
		});
	}
}
