/*
 * A component whose constructor, Start and Update are all empty.
 */
using UnityEngine;

namespace Telvanex.A7
{
	public class RimLetter : MonoBehaviour
	{
		public RimLetter()
		{
		}
		
		void Start()
		{
		}
		
		void Update()
		{
		}
	}
}
