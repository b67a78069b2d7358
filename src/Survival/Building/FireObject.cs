/*
 * Shows or hides a set of fire objects. While they are lit, it pulses a light by sampling the
 * curve over a repeating one-second timer, scaled by intensity.
 */
using UnityEngine;

namespace Survival.Building
{
    public class FireObject : MonoBehaviour
    {
        public GameObject[] fires;

        public AnimationCurve ac;
        public Light point;
        public int intensity = 2;
        private float timer;
        private bool isEnable;

        void Start()
        {
            // Hides the fires at start unless SetFireActive(true) was called before Start.
            if(!isEnable)
            SetFireActive(false);
        }

        public void SetFireActive(bool flag)
        {
            isEnable = flag;
            SetArrayActive(isEnable);
        }

        void SetArrayActive(bool flag)
        {
            foreach (GameObject fire in fires)
            {
                fire.SetActive(flag);
            }
        }

        void FixedUpdate()
        {
            if (!isEnable)
                return;
            timer += Time.deltaTime;
            // Wraps to zero, so the curve is only sampled on [0, 1).
            if (timer >= 1)
                timer = 0;
            point.intensity = ac.Evaluate(timer) * intensity;
        }
    }
}
