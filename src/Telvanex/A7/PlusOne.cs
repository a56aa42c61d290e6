using UnityEngine;
using UnityEngine.UI;
using Telvanex.A7;
using DG.Tweening;

namespace Telvanex.A7
{
	public class PlusOne : MonoBehaviour
	{
		public PlusOne()
		{
		}

		// Use this for initialization
		void Start () {

		}

		// Update is called once per frame
		void Update () {

		}
		

		/// <summary>
		/// Destroys the whole object, so nothing may touch it after this call.
		/// </summary>
		public void EndPlusOne()
		{
			Destroy(gameObject);
		}

	}
}
