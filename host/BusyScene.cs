// The busy indicator demo scene: an Example object with thirteen indicators of the three types,
// some turning the other way, each with a part prefab that has a SpriteRenderer.
using NR_Busy;
using UnityEngine;

namespace Telvanex.Host
{
    /// <summary>
    /// Build sets up the camera, the shared part and thirteen controllers, and fills every field
    /// before the Example root is switched on.
    /// </summary>
    public static class BusyScene
    {
        public static void Build()
        {
            // An orthographic size of 10 shows 20 units from bottom to top, which fits the rows
            // below, placed from y 7 down to -6.5.
            GameObject camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>().orthographicSize = 10;
            camera.transform.position = new Vector3(0, 0, -10);

            // The part stays active in the scene and is also registered under a Resources path;
            // every controller gets this same object as its partPrefab.
            GameObject part = new GameObject("Part");
            part.AddComponent<SpriteRenderer>().sprite = Sprite.Create("busy_part", 0.2f, 0.6f);
            Resources.Add("Prefabs/Busy Part", part);

            GameObject root = new GameObject("Example");
            // Components added under an inactive root don't run Awake or OnEnable until the root
            // is activated at the end.
            root.SetActive(false);
            busyController[] indicators = new busyController[13];
            for (int i = 0; i < indicators.Length; i++)
            {
                GameObject go = new GameObject("Busy Indicator " + (i + 1));
                go.transform.SetParent(root.transform, false);
                // Columns are 2.6 apart and rows 4.5 apart: i = 5 gives column 1, row 1, at (-1.4,
                // 2.5), and i = 12 starts a fourth row alone at (-4, -6.5).
                go.transform.localPosition = new Vector3(-4f + (i % 4) * 2.6f, 7f - (i / 4) * 4.5f, 0);
                busyController busy = go.AddComponent<busyController>();
                busy.partPrefab = part;
                busy.typeOfIndicator = (indicatorType)(i % 3);
                // Part counts run 8, 10, 12, 14, 16 and then repeat: i = 7 gives 7 % 5 = 2, so 12
                // parts.
                busy.numberOfParts = 8 + (i % 5) * 2;
                // Odd indices, six of the thirteen, turn the other way.
                busy.reverse = i % 2 == 1;
                busy.scale = 0.8f;
                indicators[i] = busy;
            }
            Example example = root.AddComponent<Example>();
            example.theBusyIndicator1 = indicators[0];
            example.theBusyIndicator2 = indicators[1];
            example.theBusyIndicator3 = indicators[2];
            example.theBusyIndicator4 = indicators[3];
            example.theBusyIndicator5 = indicators[4];
            example.theBusyIndicator6 = indicators[5];
            example.theBusyIndicator7 = indicators[6];
            example.theBusyIndicator8 = indicators[7];
            example.theBusyIndicator9 = indicators[8];
            example.theBusyIndicator10 = indicators[9];
            example.theBusyIndicator11 = indicators[10];
            example.theBusyIndicator12 = indicators[11];
            example.theBusyIndicator13 = indicators[12];
            root.SetActive(true);
        }
    }
}
