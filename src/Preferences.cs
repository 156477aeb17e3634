/*
 * Static wrappers over PlayerPrefs. The nullable properties delete their key when set to null and
 * read back null when the key is absent, while the plain ones fall back to a default. World
 * ratings share one integer, two bits per world.
 */
using UnityEngine;

public class Preferences : MonoBehaviour {
	public static int? state {
		get {
			if (PlayerPrefs.HasKey("state"))
				return PlayerPrefs.GetInt("state");

			return null;
		}
		set {
			if (value == null)
				PlayerPrefs.DeleteKey("state");
			else
				PlayerPrefs.SetInt("state", (int) value);
		}
	}

	public static bool? justStarted {
		get {
			if (PlayerPrefs.HasKey("justStarted"))
				return PlayerPrefs.GetInt("justStarted") != 0;

			return null;
		}
		set {
			if (value == null)
				PlayerPrefs.DeleteKey("justStarted");
			else
				PlayerPrefs.SetInt("justStarted", (bool)value ? 1 : 0);
		}
	}

	public static string selectedWorld {
		get {
			if (PlayerPrefs.HasKey("selectedWorld")) {
				var s = PlayerPrefs.GetString("selectedWorld");
				return s == string.Empty ? null : s;
			}
			
			return null;
		}
		set {
			if (value == null)
				PlayerPrefs.DeleteKey("selectedWorld");
			else
				PlayerPrefs.SetString("selectedWorld", value);
		}
	}

	public static bool sounds {
		get {
			return PlayerPrefs.GetInt("sounds", 1) != 0;
		}
		set {
			PlayerPrefs.SetInt("sounds", value ? 1 : 0);
		}
	}

	/// <summary>
	/// Not stored in PlayerPrefs, so it starts at zero on each launch and reset does not touch it.
	/// </summary>
	public static int consecutiveCrashes = 0;

	public static int skin {
		get {
			return PlayerPrefs.GetInt("skin", 0);
		}
		set {
			PlayerPrefs.SetInt("skin", value);
		}
	}

	public static bool levelSelectFingerShown {
		get {
			return PlayerPrefs.GetInt("level_select_finger", 0) != 0;
		}
		set {
			PlayerPrefs.SetInt("level_select_finger", value ? 1 : 0);
		}
	}

	public static int ratingForWorld(int world) {
		int i = PlayerPrefs.GetInt("ratings", 0);
		// Each world owns bits o and o+1, so a rating fits 0 to 3; world 3 reads bits 6 and 7
		// through the mask 3 << 6, which is 192.
		int o = world * 2;
		return (i & (3 << o)) >> o;
	}

	public static void setRatingForWorld(int world, int rating) {
		int i = PlayerPrefs.GetInt("ratings", 0);
		int o = world * 2;
		// Clears the world's two bits before OR-ing in the new rating, so old bits don't merge
		// with it.
		i &= ~(3 << o);
		i |= rating << o;
		PlayerPrefs.SetInt("ratings", i);
	}

	public static void reset() {
		PlayerPrefs.DeleteAll();
	}
}
