using UnityEngine;
using UnityEngine.UI;

namespace Telvanex.A7
{
	/// <summary>
	/// An on/off switch. Pressing it flips the state, shows it (the Image's on or off sprite and
	/// the state text, where given) and signals the new state.
	/// </summary>
	public class SwitchButton : MonoBehaviour
	{
		public delegate void SwitchToggled(bool state);
		public event SwitchToggled SignalSwitchToggled;

		public bool isOn;
		public Sprite onSprite;
		public Sprite offSprite;
		public Text stateText;

		public SwitchButton()
		{
		}

		/// <summary>
		/// Shows a state without signalling it.
		/// </summary>
		public void InitState(bool state)
		{
			isOn = state;
			ShowState();
		}

		public void Pressed()
		{
			isOn = !isOn;
			ShowState();

			if (SignalSwitchToggled != null)
			{
				SignalSwitchToggled(isOn);
			}
		}

		void ShowState()
		{
			Image image = GetComponent<Image>();
			if (image != null && onSprite != null && offSprite != null)
			{
				image.sprite = isOn ? onSprite : offSprite;
			}
			if (stateText != null)
			{
				stateText.text = isOn ? "ON" : "OFF";
			}
		}
	}
}
