/*
 * Declares a MonoBehaviour whose constructor, Start and Update all do nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Telvanex.A7;

namespace Telvanex.A7
{
	public class MenuButton : MonoBehaviour
	{
		public MenuButton()
		{
		}

		void Start ()
		{

		}

		void Update ()
		{

		}

	}
}
