/*
 * Makes a ScreenOverlay flicker: each frame alpha moves 1/20 of the way toward a target, and once
 * it is within 0.05 of it a new random target is drawn from minmax.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

    public class ScreenOverlayBlinker : MonoBehaviour
    {
        private float target;
        private float alpha;
        private float delta;

        private ScreenOverlay overlay;

        public Vector2 minmax = new Vector2(0, 1);

        void Start()
        {
            overlay = GetComponent<ScreenOverlay>();
        }

        void Update()
        {
            delta = target - alpha;

            if (Mathf.Abs(delta) < 0.05f)
            {
                // The float overload can return either bound of minmax.
                target = UnityEngine.Random.Range(minmax.x, minmax.y);
            }

            // With a target of 1 and an alpha of 0, the first step is 0.05, and each later step is
            // smaller.
            alpha += delta / 20.0f;

            overlay.intensity = alpha;
        }
    }
