using DG.Tweening;
using UnityEngine;

namespace Telvanex.A7 {
    /// <summary>
    /// Sprite-swapping bulb that removes its own GameObject when finished.
    /// </summary>
    public class LightBulb : MonoBehaviour {
        public Sprite onSprite;

        // Use this for initialization
        void Start() {
        }

        // Update is called once per frame
        void Update() {
        }

        public void TurnOn() {
            GetComponent<SpriteRenderer>().sprite = onSprite;
        }

        public void EndLightBulb() {
            Destroy(gameObject);
        }
    }
}
