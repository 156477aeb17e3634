/*
 * Sets a Text to the localized string for its key at Start, unless localize has already been
 * called, and turns a literal backslash-n in that string into a line break.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LocalizedLabel : MonoBehaviour {

    bool localized;

    [SerializeField]
    string key;

    void Start() {
        if (!localized) {
            localize();
        }
    }

    public void localize() {
        GetComponent<Text>().text = Data.data().localizedString(key).Replace("\\n", "\n");
        localized = true;
    }
}
