/*
 * A persistent singleton that holds game progress in PlayerPrefs, plus the chosen localization.
 * data() returns the instance and creates a GameObject for it on first use; Awake keeps the first
 * instance across scene loads and destroys later ones. Level ratings, coins, and world and train
 * unlocks are stored together with MD5 hashes of their text and a salt, and a stored value whose
 * hash does not match reads as unset or zero. The ad-removal and unlock-all flags share one
 * signature that also includes the device identifier, so both read false if either flag changes
 * without updateSignature.
 */
using System.Security.Cryptography;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class Data : MonoBehaviour {
	private Dictionary<string, string> levelData;

    public struct LevelId {
		public string world;
		public string level;
	}

    public bool nextLevelHard;

    public string completedWorldId {
		get {
			return PlayerPrefs.GetString("completedWorldId");
		}set {
			PlayerPrefs.SetString("completedWorldId", value);
		}
	}

	private static Data instance;
	
	public static Data data() {
		if(instance == null) {
			// AddComponent runs Awake at once, so data and localizations are loaded before this
			// returns.
			instance = new GameObject().AddComponent<Data>();
		}
		
		return instance;
	}
	
	private MD5CryptoServiceProvider hashing = new MD5CryptoServiceProvider();
	private String levelSalt = "level key";
	private String coinSalt = "coinz";
	private String progressSalt = "progress key";
	
	void Awake() {
		if(instance != null) {
			// A later Data, such as one placed in another scene, destroys itself so that only the
			// first instance survives.
			Destroy(gameObject);
			return;
		}
		
		DontDestroyOnLoad(gameObject);
		instance = this;
		
		levelData = load();
		
		localizations = new Dictionary<string, Localization>();

		// English is always loaded because localizedString falls back to it; the device language
		// picks currentLocalization, with English as the default.
		localizations["en"] = LocalizationParser.parseLanguageFile("en");
		switch (Application.systemLanguage) {
        case SystemLanguage.German: {
			currentLocalization = LocalizationParser.parseLanguageFile("de");
			break;
		}
        case SystemLanguage.French: {
			currentLocalization = LocalizationParser.parseLanguageFile("fr");
			break;
		}
        case SystemLanguage.Danish: {
			currentLocalization = LocalizationParser.parseLanguageFile("da");
			break;
		}
        case SystemLanguage.Portuguese: {
			currentLocalization = LocalizationParser.parseLanguageFile("pt");
			break;
		}
        case SystemLanguage.Spanish: {
			currentLocalization = LocalizationParser.parseLanguageFile("es");
			break;
		}
        case SystemLanguage.Italian: {
			currentLocalization = LocalizationParser.parseLanguageFile("it");
			break;
		}
        case SystemLanguage.Russian: {
			currentLocalization = LocalizationParser.parseLanguageFile("ru");
			break;
		}
        case SystemLanguage.ChineseSimplified: {
			currentLocalization = LocalizationParser.parseLanguageFile("zh");
			break;
		}
        // All three Chinese variants load the same zh file.
        case SystemLanguage.Chinese: {
			currentLocalization = LocalizationParser.parseLanguageFile("zh");
			break;
		}
        case SystemLanguage.ChineseTraditional: {
			currentLocalization = LocalizationParser.parseLanguageFile("zh");
			break;
		}
        case SystemLanguage.Japanese: {
			currentLocalization = LocalizationParser.parseLanguageFile("ja");
			break;
		}
	    case SystemLanguage.Korean: {
			currentLocalization = LocalizationParser.parseLanguageFile("ko");
			break;
		}
	    default: {
			currentLocalization = localizations["en"];
			break;
		}
		}
	}
	
	Dictionary<String, Localization> localizations;
	Localization currentLocalization;

	/// <summary>
	/// Looks the key up in the current language, then in English, and returns the key itself if
	/// neither has it.
	/// </summary>
	public string localizedString(string key) {
		var s = currentLocalization.localizedString(key);
		if(s != null) {
			return s;
		}

		s = localizations["en"].localizedString(key);
		if (s != null) {
			return s;
		}
		return key;
	}
	
	/// <summary>
	/// Serialises the entries as key;value pairs joined by '-'. Keys and values are Base64 hashes,
	/// whose alphabet contains neither ';' nor '-', so the split in load recovers them.
	/// </summary>
	void save(Dictionary<string, string> levelData) {
		var dataStrings = new List<String>();
		foreach(KeyValuePair<string, string> entry in levelData) {
			dataStrings.Add(entry.Key + ";" + entry.Value);
		}
		
		var serialized = String.Join("-", dataStrings.ToArray());
        PlayerPrefs.SetString("data", serialized);
	}
	
	Dictionary<String, string> load() {
        var loaded = PlayerPrefs.GetString("data");

		if(loaded == null) {
			return new Dictionary<string, string>();
		
		}else{
            // Malformed entries that do not split into exactly two parts are skipped.
            var entries = loaded.Split('-').Select(str => str.Split(';'));
			var dictionary = new Dictionary<string, string>();
			foreach(var entry in entries) {
				if(entry.Count() == 2) {
					var key = entry[0];
					var value = entry[1];
					dictionary[key] = value;
				}
			}
			return dictionary;
		}
	}

	public bool didPlayIntro {
		get {
			return PlayerPrefs.GetInt("intro_played", 0) != 0;
		}set {
			PlayerPrefs.SetInt("intro_played", value ? 1 : 0);
		}
	}

	public string justCompletedLevel {
		get {
			return PlayerPrefs.GetString("just_completed", null);
		}set {
			PlayerPrefs.SetString("just_completed", value);
		}
	}

	public void saveCoins(int coins) {
		PlayerPrefs.SetInt("coins", coins);
		// The signature hashes the decimal coin count followed by the salt; for 150 coins it
		// hashes the text 150 plus the salt.
		PlayerPrefs.SetString("coins_signature", hashedString(coins + coinSalt));
	}
	
	public int loadCoins() {
		int readCoins = PlayerPrefs.GetInt("coins");
		var readSignature = PlayerPrefs.GetString("coins_signature");
		
		var calculatedSignature = hashedString(readCoins + coinSalt);
		
		if(readSignature != calculatedSignature) {
			// A coin count without a matching signature reads as zero, including one edited by
			// hand.
			return 0; // Sneaky, sneaky :)
		}
		
		return readCoins;
	}

	public void setLevelCompleted(string sceneName, int rating) {
		// Both the level name and the rating are stored hashed, so statusForLevel recovers a
		// rating only by comparing against the hashes for 1, 2 and 3.
		levelData[keyForLevel(sceneName)] = keyForRating(rating, sceneName);
		save (levelData);
	}

	public void setWorldUnlocked(string world) {
		PlayerPrefs.SetString(world, hashedString(world + " unlocked!"));
	}
	
	public bool worldIsUnlocked(string world) {
		if(everythingUnlocked) {
			return true;
		}
        // World 3 needs no stamp and always counts as unlocked.
        switch (world) {
            case "World 3":
                return true;
        }

		if(!PlayerPrefs.HasKey(world)) {
			return false;
		}
		
		var unlockStamp = PlayerPrefs.GetString(world);
		return unlockStamp == hashedString(world + " unlocked!");
	}

    public bool worldIsCompleted(string world) {
        string key = world + " completion";
        if (!PlayerPrefs.HasKey(key))
        {
            return false;
        }

        var completedStamp = PlayerPrefs.GetString(key);
        return completedStamp == hashedString(world + " completed!");
    }
	public void setWorldCompleted(string world) {
		PlayerPrefs.SetString(world + " completion", hashedString(world + " completed!"));
	}

	public int statusForLevel(string level) {
		var key = keyForLevel(level);

		if(!levelData.ContainsKey (key)) {
			return 0;
		}
		
		var stored = levelData[key];
		
		// A stored value that matches none of the three rating hashes reads as 0, the same as an
		// uncompleted level.
		if(stored == keyForRating(1, level)) {
			return 1;
		}else if(stored == keyForRating(2, level)) {
			return 2;
		}else if(stored == keyForRating(3, level)) {
			return 3;
		}else{
			return 0;
		}
	}
	
	String keyForLevel(String level) {
		return hashedString(level + ":" + levelSalt);
	}
	
	String keyForRating(int rating, String forLevel) {
		return hashedString(forLevel + ":" + rating + ":" + progressSalt);
	}
	
	String hashedString(String str) {
		var bytes = new UTF8Encoding().GetBytes(str);
		return Convert.ToBase64String(hashing.ComputeHash(bytes));
	}

	
	/// <summary>
	/// World 2 and World 3 are always offered, World 1 after World 4 or World 5 is unlocked, World
	/// 7 after World 6, and the other worlds after World 2; unknown names give false.
	/// </summary>
	public bool worldAvailable(String name) {
		switch(name) {
		case "World 1": {
				return worldIsUnlocked("World 4") || worldIsUnlocked("World 5");
			}
		case "World 2": {
				return true;
			}
		case "World 3": {
				return true;
			}
		case "World 4": {
				return worldIsUnlocked("World 2");
			}
		case "World 5": {
				return worldIsUnlocked("World 2");
			}
		case "World 6": {
				return worldIsUnlocked("World 2");
			}
		case "World 7": {
				return worldIsUnlocked("World 6");
			}
		case "World 8": {
				return worldIsUnlocked("World 2");
			}			
		default: {
				return false;			
			}
		}
	}
	
	/// <summary>
	/// Unknown names return -1, which is distinct from the price 0 of World 3 and World 8.
	/// </summary>
	public int priceForWorld(String name) {
		switch(name) {
		case "World 1": {
				return 2000;
			}
		case "World 2": {
				return 100;
			}
		case "World 3": {
				return 0;
			}
		case "World 4": {
				return 300;
			}
		case "World 5": {
				return 500;
			}
		case "World 6": {
				return 500;
			}
		case "World 7": {
				return 1500;
			}
		case "World 8": {
				return 0;
			}				
		default: {
				return -1;			
			}
		}
	}
    
	public bool isTrainUnlocked(string id) {
        if(everythingUnlocked) {
            return true;
        }

        // hst is always available and rabe never is, unless everythingUnlocked is set.
        switch (id) {
            case "hst": return true;
            case "rabe": return false;
        }

		var key = "train" + id;
		return PlayerPrefs.HasKey(key) && PlayerPrefs.GetString(key) == hashedString(id + "unlocked!");
	}
	
	public void setTrainUnlocked(string id, bool unlocked) {
		if(unlocked) {
			PlayerPrefs.SetString("train" + id, hashedString(id + "unlocked!"));
		} else {
			PlayerPrefs.DeleteKey("train" + id);
		}
	}
	
	public int adCountdown {
        get {
            // With ads removed, the countdown always reads 6, its default.
            return adsRemoved ? 6 : PlayerPrefs.GetInt("countdown", 6);
        }
        set {
            PlayerPrefs.SetInt("countdown", value);
        }
	}
	
	public bool adsRemoved {
		get {
            // The flag counts only while the shared signature still matches.
            return verifySignature() && PlayerPrefs.GetInt("adsRemoved", 0) != 0;
		} set {
			verifySignature();
			PlayerPrefs.SetInt("adsRemoved", value ? 1 : 0);
			// Signing after the write covers the current state of both flags, so a value set here
			// reads back as set.
			updateSignature();
		}
	}
	
	public bool everythingUnlocked {
        get {
            return verifySignature() && PlayerPrefs.GetInt("everythingUnlocked", 0) != 0;
		} set {
			verifySignature();
			PlayerPrefs.SetInt("everythingUnlocked", value ? 1 : 0);
			updateSignature();
		}
	}
	
	string generateSignature() {
		// The signed text encodes both flags as y or n: with both off it begins "an" then "en",
		// followed by the device identifier and "3".
		var str = "a" + (PlayerPrefs.GetInt("adsRemoved", 0) == 0 ? "n" : "y");
		str += "e" + (PlayerPrefs.GetInt("everythingUnlocked", 0) == 0 ? "n" : "y");
		str += SystemInfo.deviceUniqueIdentifier;
		str += "3";
		return hashedString(str);
	}
	
	void updateSignature() {
		iapSignature = generateSignature();
	}
	
	bool verifySignature() {
		return iapSignature == generateSignature();
	}	
	
	string iapSignature {
		get {
			return PlayerPrefs.GetString("iapSignature", string.Empty);
		} set {
			PlayerPrefs.SetString("iapSignature", value);
		}
	}
}
