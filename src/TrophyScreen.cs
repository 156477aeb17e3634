/*
 * Presents an earned trophy: picks the model by index and the material by rating, fills localized
 * title and subtitle, then shows the screen. Ratings 1 to 3 map to bronze, silver and gold; any
 * other rating yields null text and a null material.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TrophyScreen : MonoBehaviour
{
	[SerializeField]
	private Material bronze;
	[SerializeField]
	private Material silver;
	[SerializeField]
	private Material gold;
	[SerializeField]
	private Mesh[] trophyModels;
	[SerializeField]
	private string[] trophyNames;
	[SerializeField]
	private GameObject trophyParent;
	[SerializeField]
	private MeshRenderer trophyRenderer;
	[SerializeField]
	private Text titleLabel;
	[SerializeField]
	private Text subtitleLabel;

	public void showTrophy (int modelIndex, int rating)
	{
		this.setupTrophy (modelIndex, rating);

		// The localized "trophy achieved" string takes the trophy name as its one format argument.
		this.titleLabel.text = String.Format (Data.data ().localizedString ("trophy achieved"), 
			this.trophyName (rating, modelIndex));
		this.subtitleLabel.text = this.trophyDescriptionForRating (rating) + "\n" + 
			Data.data ().localizedString ("trophy view in hq");

		gameObject.SetActive (true);
	}

	public void setupTrophy (int modelIndex, int rating)
	{
		var material = this.materialForRating (rating);
		var model = this.modelForIndex (modelIndex);

		// Shared assignments change the renderer's slots without creating a per-renderer material
		// or mesh copy.
		this.trophyRenderer.sharedMaterial = material;
		this.trophyRenderer.GetComponent<MeshFilter> ().sharedMesh = model;
		this.trophyParent.SetActive (true);
	}

	public string trophyName (int rating, int modelId)
	{
		// The name key is "trophy " plus the configured entry; for rating 2 the localized
		// "silverify" pattern then wraps that name.
		var name = Data.data ().localizedString ("trophy " + this.trophyNames [modelId]);
		switch (rating) {
		case 1:
			return String.Format (Data.data ().localizedString ("bronzify"), name);
		case 2:
			return  String.Format (Data.data ().localizedString ("silverify"), name);
		case 3:
			return String.Format (Data.data ().localizedString ("goldify"), name);
		default:
			return null;
		}
	}

	public string trophyDescriptionForRating (int rating)
	{
		switch (rating) {
		case 1:
			return Data.data ().localizedString ("completed region 1");
		case 2:
			return Data.data ().localizedString ("completed region 2");
		case 3:
			return Data.data ().localizedString ("completed region 3");
		default:
			return null;
		}
	}

	private Material materialForRating (int rating)
	{
		switch (rating) {
		case 1:
			return this.bronze;
		case 2:
			return this.silver;
		case 3:
			return this.gold;
		default:
			return null;
		}
	}

	private Mesh modelForIndex (int index)
	{
		// An index outside trophyModels throws IndexOutOfRangeException.
		return this.trophyModels [index];
	}
}
