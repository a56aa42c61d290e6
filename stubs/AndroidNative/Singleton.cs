// Stands in for Stan's Assets' SA.Common.Pattern.Singleton<T>: a MonoBehaviour whose Instance finds the
// live object holding T, or creates one (again, once the old one has been destroyed).
using UnityEngine;

namespace SA.Common.Pattern {
	public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
		static T _instance;

		static Singleton() { HostLoop.Resetting += () => _instance = null; }

		public static T Instance {
			get {
				if (_instance == null) {
					foreach (GameObject go in HostLoop.Objects) {
						T found = go.GetComponent<T>();
						if (found != null) { _instance = found; break; }
					}
					if (_instance == null) _instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
				return _instance;
			}
		}
	}
}
