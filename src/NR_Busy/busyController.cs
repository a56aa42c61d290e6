using UnityEngine;
using System.Collections.Generic;

namespace NR_Busy
{
    /// <summary>
    /// NRBusyIndicator makes animated busy indicators out of a group of sprites. The User supplied sprite is instantiated multiple times and placed in a circle or in a line, depending on the selected type of indicator.
    /// Each time it is called it will produce a new parts object in the scene that you can adjust in size.
    /// </summary>
    public class busyController : MonoBehaviour
    {

        /// <summary>
        /// This is the sprite you want instantiated in the parts of the indicator.
        /// </summary>
        [Header("Prefab of image used to build indicator")]
        public Object partPrefab;
        /// <summary>
        /// List to collect slices
        /// </summary>
        private List<SpriteRenderer> mySprites;
        /// <summary>
        /// Count frames
        /// </summary>
        private int count;
        /// <summary>
        /// How many images you want in your circle.
        /// </summary>
        [Header("Number of peices you want in this indicator")]
        public int numberOfParts;
        /// <summary>
        /// Rotation angle per slice
        /// </summary>
        private float chunk;
        /// <summary>
        /// Alpha chunk per slice
        /// </summary>
        private float alphaChunk;
        /// <summary>
        /// Set the desired type of indicator
        /// </summary>
        [Header("Change type of indicator")]
        public indicatorType typeOfIndicator;
        /// <summary>
        /// Animate the pieces in the opposite direction
        /// </summary>
        [Header("Check to go counter clock-wise")]
        public bool reverse;
        /// <summary>
        /// Whether the indicator is running
        /// </summary>
        private bool on;
        /// <summary>
        /// How large you want the object(s)
        /// </summary>
        [Header("Adjust size of indicator")]
        public float scale = 1.0f;
        /// <summary>
        /// Spacing of pieces if not circular
        /// </summary>
        [Header("Spacing for line bar")]
        public float lineSpacing = 0.2f;
        /// <summary>
        /// Animation speed
        /// </summary>
        [Header("How fast animation goes")]
        [Range(0, 5)]
        public float speed = 4;
        /// <summary>
        /// Base color of the pieces
        /// </summary>
        [Header("Base color")]
        public Color myColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);

        // Use this for initialization
        void Start()
        {
            // The list must exist before turnOn or turnOff runs, because both use it, so neither
            // should be called before this Start.
            mySprites = new List<SpriteRenderer>();

            // Example: with 8 parts each piece is rotated 45 degrees more than the last, and the
            // alpha step is 12.5 out of 100. A numberOfParts of zero gives an infinite step, but
            // then no parts are ever built.
            chunk = 360.0f / numberOfParts;
            // Alphas are kept on a 0 to 100 scale here and divided by 100 when applied, so piece i
            // starts at i/numberOfParts. With 4 parts that is 0, 0.25, 0.5 and 0.75.
            alphaChunk = 100.0f / numberOfParts;
        }

        /// <summary>
        /// Begin animation and create indicator.
        /// </summary>
        public void turnOn()
        {
            on = true;
            // Calling turnOn twice without turnOff builds a second set of parts on top of the
            // first, and both sets animate.
            init();
        }

        /// <summary>
        /// Stop animation and kill indicator
        /// </summary>
        public void turnOff()
        {
            on = false;
            // The loop walks backwards so that removing items does not shift the ones still to be
            // visited.
            for (int i = mySprites.Count - 1; i >= 0; i--)
            {
                var tempSprite = mySprites[i];
                mySprites.Remove(tempSprite);
                Destroy(tempSprite.gameObject);
            }
        }

        private bool off { get { return !on; } }
        /// <summary>
        /// Create parts based on type of indicator
        /// </summary>
        private void init()
        {
            if (typeOfIndicator == indicatorType.circle)
            {
                initCircle();
            }
            if (typeOfIndicator == indicatorType.line)
            {
                initLine();
            }
            if (typeOfIndicator == indicatorType.upDownLine)
            {
                initUpDownLine();
            }
        }

        /// <summary>
        /// For Circle type, create parts for indicator
        /// </summary>
        private void initCircle()
        {
            for (int i = 0; i < numberOfParts; i++)
            {
                // The cast needs partPrefab to be a GameObject, and the GetComponent below needs
                // that object to carry a SpriteRenderer.
                GameObject part = (GameObject)Instantiate(partPrefab);
                part.transform.position = this.gameObject.transform.position;
                // Scale multiplies the prefab's own scale, so a scale of 2 on a prefab at 0.5
                // gives 1.
                part.transform.localScale = new Vector3(scale * part.transform.localScale.x, scale * part.transform.localScale.y, scale * part.transform.localScale.z);
                // Parts are placed at the controller's position before parenting, so each one
                // starts exactly on the controller and moves with it afterwards.
                part.transform.parent = this.gameObject.transform;
                part.transform.Rotate(new Vector3(0, 0, 1), i * chunk);
                var sprite = part.GetComponent<SpriteRenderer>();
                sprite.color = myColor;
                mySprites.Add(sprite);
                sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, (i * alphaChunk) / 100.0f);
            }
        }

        /// <summary>
        /// For a line create indicator
        /// </summary>
        private void initLine()
        {
            for (int i = 0; i < numberOfParts; i++)
            {
                GameObject part = (GameObject)Instantiate(partPrefab);
                part.transform.position = this.gameObject.transform.position;
                part.transform.localScale = new Vector3(scale * part.transform.localScale.x, scale * part.transform.localScale.y, scale * part.transform.localScale.z);
                part.transform.parent = this.gameObject.transform;
                // Each piece is moved lineSpacing further along its own x axis. With the default
                // 0.2 and 5 parts, the row spans 0 to 0.8.
                part.transform.Translate(new Vector3(i * lineSpacing, 0, 0));
                var sprite = part.GetComponent<SpriteRenderer>();
                sprite.color = myColor;
                mySprites.Add(sprite);
                sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, (i * alphaChunk) / 100.0f);
            }
        }

        /// <summary>
        /// For an up down line, create indicator
        /// </summary>
        private void initUpDownLine()
        {
            for (int i = 0; i < numberOfParts; i++)
            {
                GameObject part = (GameObject)Instantiate(partPrefab);
                part.transform.position = this.gameObject.transform.position;
                part.transform.localScale = new Vector3(scale * part.transform.localScale.x, scale * part.transform.localScale.y, scale * part.transform.localScale.z);
                part.transform.parent = this.gameObject.transform;
                part.transform.Translate(new Vector3(0, i * lineSpacing, 0));
                var sprite = part.GetComponent<SpriteRenderer>();
                sprite.color = myColor;
                mySprites.Add(sprite);
                sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, (i * alphaChunk) / 100.0f);
            }
        }

        /// <summary>
        /// Change alpha to make the sprites look like they are moving.
        /// </summary>
        private void setColors()
        {
            for (int i = 0; i < mySprites.Count; i++)
            {
                // This check lets a turnOff made partway through stop the loop before it touches
                // sprites that have already been destroyed.
                if (off) { return; }
                // At the default speed of 4 each piece gains 0.08 alpha per step and wraps to 0
                // once it passes 0.99. Because the starting alphas differ, the brightest piece
                // seems to move around the set.
                float alpha = mySprites[i].color.a + (0.02f * speed);
                if (alpha > 0.99f)
                {
                    alpha = 0;
                }
                mySprites[i].color = new Color(mySprites[i].color.r, mySprites[i].color.g, mySprites[i].color.b, alpha);
            }
        }
        /// <summary>
        /// Reverse the alpha of the pieces to go in the opposite direction
        /// </summary>
        private void setColorsReversed()
        {
            for (int i = 0; i < mySprites.Count; i++)
            {
                if (off) { return; }
                // This mirrors setColors: alpha falls by 0.02 times speed and wraps back to 1
                // below 0.01, so the bright spot travels the other way.
                float alpha = mySprites[i].color.a - (0.02f * speed);
                if (alpha < 0.01f)
                {
                    alpha = 1f;
                }
                mySprites[i].color = new Color(mySprites[i].color.r, mySprites[i].color.g, mySprites[i].color.b, alpha);
            }
        }
        /// <summary>
        /// Set colors each frame to make the items move
        /// </summary>
        private void FixedUpdate()
        {
            if (on)
            {
                count++;
                if (reverse)
                {
                    setColorsReversed();
                }
                else
                {
                    setColors();
                }



            }
        }
    }
}
