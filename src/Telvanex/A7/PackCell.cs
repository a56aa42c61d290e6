/*
 * Fills and styles one pack entry in a pack-selection list by walking the direct children of its
 * transform and matching them by exact name. Setting packValue writes the pack icon sprite, the
 * title and two texts, drawing on PackSelect.instance and Main.MainInstance(). Setting enabled
 * recolours the same children and swaps the action icon between play and lock sprites. Both
 * setters act only at the moment they run, so levelTitle must be assigned before packValue.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Telvanex.A7;

namespace Telvanex.A7
{
	public class PackCell : MonoBehaviour
	{	
		private int _packValue;
		/// <summary>
		/// Copied into the Pack Title text only when packValue is set, so later changes stay unseen
		/// until packValue is set again.
		/// </summary>
		public string levelTitle;
		private bool _enabled;

		public int packValue
		{
			set
			{
				_packValue = value;

				foreach (Transform child in transform)
				{
					if(child.gameObject.name.Equals("Pack Icon Flag"))
					{
						// The sprite key is the fixed prefix plus the pack number, so pack 3 looks
						// up "a7_icon_pack3".
						child.GetComponent<Image>().sprite = PackSelect.instance.packIconSprites["a7_icon_pack"+_packValue];
					}
					else if(child.gameObject.name.Equals("Pack Title"))
					{
						child.GetComponent<Text>().text = levelTitle;
					}
					else if(child.gameObject.name.Equals("Pack Max Letters"))
					{
						// A pack whose maximum is 5 shows "5 Letter Max".
						child.GetComponent<Text>().text = Main.MainInstance().MaxLettersForPack(_packValue)+" Letter Max";
					}
					else if(child.gameObject.name.Equals("Pack Experience"))
					{
						child.GetComponent<Text>().text = "Experience: "+Main.MainInstance().TotalSophisticationNeededForPack(_packValue)+"pts";
					}
				}
			}
			get
			{
				return _packValue;
			}
		}

		/// <summary>
		/// This hides the inherited Behaviour.enabled, so setting it through a PackCell reference
		/// restyles children rather than toggling the component.
		/// </summary>
		public bool enabled
		{
			set{
				_enabled = value;

				Color cWhite = new Color(1f,1f,1f,1f);
				Color cYellow = new Color(1f,1f,0f,1f);
				Color cWhiteLowAlpha = new Color(1f,1f,1f,0.2f);
				Color cWhiteLowestAlpha = new Color(1f,1f,1f,0.15f);

				foreach (Transform child in transform)
				{
					if(child.gameObject.name.Equals("Pack Icon Flag"))
					{
						if(_enabled)
						{
							child.GetComponent<Image>().color = cWhite;
						}
						else
						{
							child.GetComponent<Image>().color = cWhiteLowestAlpha;
						}
					}
					else if(child.gameObject.name.Equals("Pack Title"))
					{
						if(_enabled)
						{
							child.GetComponent<Text>().color = cYellow;
						}
						else
						{
							child.GetComponent<Text>().color = cWhiteLowAlpha;
						}
					}
					else if(child.gameObject.name.Equals("Pack Max Letters"))
					{
						if(_enabled)
						{
							child.GetComponent<Text>().color = cWhite;
						}
						else
						{
							child.GetComponent<Text>().color = cWhiteLowAlpha;
						}
					}
					else if(child.gameObject.name.Equals("Pack Experience"))
					{
						if(_enabled)
						{
							child.GetComponent<Text>().color = cWhite;
						}
						else
						{
							child.GetComponent<Text>().color = cWhiteLowAlpha;
						}
					}
					else if(child.gameObject.name.Equals("Pack Action Icon"))
					{
						if(_enabled)
						{
							child.GetComponent<Image>().sprite = PackSelect.instance.playSprite;
							child.GetComponent<Image>().color = cWhite;
						}
						else
						{
							child.GetComponent<Image>().sprite = PackSelect.instance.lockSprite;
							child.GetComponent<Image>().color = cWhiteLowestAlpha;
						}
					}
					else
					{
						// Any child whose name matches none above is treated as an Image and
						// faded.
						if(_enabled)
						{
							child.GetComponent<Image>().color = cWhite;
						}
						else
						{
							child.GetComponent<Image>().color = cWhiteLowAlpha;
						}
					}
					
				}
			}
			get
			{
				return _enabled;
			}
		}


		// Use this for initialization
		void Start () {

		}
		
		// Update is called once per frame
		void Update () {
			
		}
		


	}
}
