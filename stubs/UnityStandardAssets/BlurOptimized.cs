// Stands in for Unity's Standard Assets image effect UnityStandardAssets.ImageEffects.BlurOptimized:
// a camera component whose settings say how the camera's picture would be blurred (nothing is drawn here).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : MonoBehaviour
    {
        [Range(0, 2)] public int downsample = 1;
        [Range(0.0f, 10.0f)] public float blurSize = 3.0f;
        [Range(1, 4)] public int blurIterations = 2;
    }
}
