/*
 * Fills one row of the level list by writing into its child UI elements, which are found by exact
 * name on every assignment. Setting levelValue writes the pack icon, title, word count and solved
 * text, reading the pack from LevelSelect.instance, so the list must set its current pack before
 * assigning levels. Setting enabled recolors the same children and swaps the action icon between
 * the play and lock sprites.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Telvanex.A7
{
	public class LevelCell : MonoBehaviour
	{
		private int _levelValue;
		public int levelValue {
			get { return _levelValue; }
			set {
				_levelValue = value;
				foreach (Transform child in transform) {
					if (child.gameObject.name.Equals ("Level Icon Flag")) {
						child.GetComponent<Image> ().sprite = PackSelect.instance.packIconSprites ["a7_icon_pack" + LevelSelect.instance.currentPack];
					} else if (child.gameObject.name.Equals ("Level Title")) {
						child.GetComponent<Text> ().text = "Level " + _levelValue;
					} else if (child.gameObject.name.Equals ("Level Total Words")) {
						child.GetComponent<Text> ().text = Main.MainInstance().GetSolutionsForPackAndLevel(LevelSelect.instance.currentPack, _levelValue).Length + " Words";
					} else if (child.gameObject.name.Equals ("Level Solved")) {
						int currentPack = CryptoPlayerPrefs.GetInt ("currentPack");
						int currentLevel = CryptoPlayerPrefs.GetInt ("currentLevel");
						// Solved means an earlier pack than the stored one, or the same pack below
						// the stored level. With pack 2 and level 5 stored, level 4 of pack 2 is
						// Solved and level 5 is not.
						bool isSolved = (LevelSelect.instance.currentPack < currentPack || (LevelSelect.instance.currentPack == currentPack && levelValue < currentLevel));
						child.GetComponent<Text> ().text = (isSolved) ? "Solved" : "Not Solved";
					}
				}
			}
		}

		private bool _enabled;
		/// <summary>
		/// new hides Behaviour.enabled, so this only recolors and does not turn the component off.
		/// Code holding the cell as a Behaviour reaches the original property.
		/// </summary>
		public new bool enabled {
			get { return _enabled; }
			set {
				_enabled = value;

				Color enabledIconColor = new Color (1, 1, 1, 1);
				Color enabledTextColor = new Color (1, 1, 0, 1);
				Color disabledTextColor = new Color (1, 1, 1, 0.20f);
				Color disabledIconColor = new Color (1, 1, 1, 0.15f);

				foreach (Transform child in transform) {
					if (child.gameObject.name.Equals ("Level Icon Flag")) {
						if (_enabled) {
							child.GetComponent<Image> ().color = enabledIconColor;
						} else {
							child.GetComponent<Image> ().color = disabledIconColor;
						}
					} else if (child.gameObject.name.Equals ("Level Title")) {
						if (_enabled) {
							child.GetComponent<Text> ().color = enabledTextColor;
						} else {
							child.GetComponent<Text> ().color = disabledTextColor;
						}
					} else if (child.gameObject.name.Equals ("Level Total Words")) {
						if (_enabled) {
							child.GetComponent<Text> ().color = enabledIconColor;
						} else {
							child.GetComponent<Text> ().color = disabledTextColor;
						}
					} else if (child.gameObject.name.Equals ("Level Solved")) {
						if (_enabled) {
							child.GetComponent<Text> ().color = enabledIconColor;
						} else {
							child.GetComponent<Text> ().color = disabledTextColor;
						}
					} else if (child.gameObject.name.Equals ("Level Action Icon")) {
						if (_enabled) {
							child.GetComponent<Image> ().sprite = PackSelect.instance.playSprite;
							child.GetComponent<Image> ().color = enabledIconColor;
						} else {
							child.GetComponent<Image> ().sprite = PackSelect.instance.lockSprite;
							child.GetComponent<Image> ().color = disabledIconColor;
						}
					} else {
						if (_enabled) {
							child.GetComponent<Image> ().color = enabledIconColor;
						} else {
							child.GetComponent<Image> ().color = disabledTextColor;
						}
					}
				}
			}
		}

		void Start ()
		{
		}

		void Update ()
		{
		}
	}
}
