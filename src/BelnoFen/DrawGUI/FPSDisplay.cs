/*
 * Shows smoothed frames per second: Update moves the average frame time 10% toward each nonzero
 * delta, and OnGUI draws its reciprocal with no decimals.
 */
namespace BelnoFen.DrawGUI
{
    public class FPSDisplay : DrawOnGUI
    {
        private float deltaTime = 0.0f;

        private void Update()
        {
            if (UnityEngine.Time.deltaTime > 0)
            {
                deltaTime += (UnityEngine.Time.deltaTime - deltaTime) * 0.1f;
            }
        }

        private void OnGUI()
        {
            float fps = 1.0f / deltaTime;
            string text = string.Format("{0:0.}", fps);
            DrowOnGUI(text);
        }
    }
}
