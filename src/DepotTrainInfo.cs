/*
 * Fills a depot info card with a train's localized title, country label, year and flag sprite, and
 * reveals the card with a pop the first time it is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class DepotTrainInfo : MonoBehaviour {
    [SerializeField]
    private Text title;
    [SerializeField]
    private Text country;
    [SerializeField]
    private Text year;
    [SerializeField]
    private Image countryFlag;

    public void setData(string title, string country, string year, Sprite countryFlag) {
        // Only a hidden card is activated and popped, so repeated calls just refresh the text.
        if (!this.gameObject.activeSelf) {
            this.gameObject.SetActive(true);
            this.GetComponent<Pop>().perform();
        }
        this.title.text = Data.data().localizedString(Data.data().localizedString(title.Replace("\"", "")));
        this.country.text = Data.data().localizedString("depot country") + Data.data().localizedString("country " + country);
        this.year.text = Data.data().localizedString("depot year") + year;

        this.countryFlag.sprite = countryFlag;
    }
}
