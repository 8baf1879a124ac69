// Stand-in for the Standard Assets image effects (camera renderer effects): components that keep the
// fields the scripts set. Nothing is drawn.
namespace UnityStandardAssets.ImageEffects
{
    public class MotionBlur : UnityEngine.MonoBehaviour
    {
        public float blurAmount = 0.8f;
    }

    public class BloomAndFlares : UnityEngine.MonoBehaviour
    {
        public float bloomThreshold = 0.5f;
    }

    public class VignetteAndChromaticAberration : UnityEngine.MonoBehaviour
    {
        public float intensity;
        public float blur;
    }
}
