/*
 * Pulses an overlay image whose strength grows as health drops. Every frame, the missing-health
 * fraction scales both colors. Every TIME seconds, the fade direction flips between fading out and
 * fading in.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.LowHP {
    public class PanelLowHP : MonoBehaviour {

        private const float TIME = 1;
        private static Color HIDE_COLOR = new Color(1, 1, 1, 0);
        private static Color SHOW_COLOR = new Color(1, 1, 1, 1);

        public Image img;

        private float range;
        private float time;
       
        private bool show = true;

        void Update() {
            OnUpdate(Time.deltaTime);
        }

        void OnUpdate(float dt) {
            // range is the missing fraction of health: at 30 of 100 HP it is 0.7. Multiplying a
            // Color scales all four channels, alpha included, so the peak alpha is 0.7.
            range = 1 - MyPlayer.instance.stats.GetStatValue(StatEnum.HP) / MyPlayer.instance.stats.GetStatValue(StatEnum.MAX_HP);
            time += dt;
            if (time > TIME) {
                time = 0;
                show = !show;
            }

            if (show)
                img.color = Color.Lerp(SHOW_COLOR * range, HIDE_COLOR * range, time / TIME);
            else
                img.color = Color.Lerp(HIDE_COLOR * range, SHOW_COLOR * range, time / TIME);
        }
    }
}
