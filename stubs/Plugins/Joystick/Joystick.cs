// Stand-in for the Standard Assets touch Joystick (as the game adapted it), written from the calls src/ makes.
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityStandardAssets.CrossPlatformInput
{
    // The stick follows the drag from where the press began, up to MovementRange; the offset, divided by
    // MovementRange, is the value of the two CrossPlatformInput axes.
    public class Joystick : MonoBehaviour
    {
        public int MovementRange = 100;
        public string horizontalAxisName = "Horizontal";
        public string verticalAxisName = "Vertical";

        Vector3 _start;

        public void OnPointerDown(PointerEventData data)
        {
            _start = new Vector3(data.position.x, data.position.y, transform.position.z);
            transform.position = _start;
            SetAxes(0f, 0f);
        }

        public void OnDrag(PointerEventData data)
        {
            float dx = data.position.x - _start.x, dy = data.position.y - _start.y;
            float range = MovementRange > 0 ? MovementRange : 1f;
            float length = (float)System.Math.Sqrt(dx * dx + dy * dy);
            if (length > range) { dx *= range / length; dy *= range / length; }
            transform.position = new Vector3(_start.x + dx, _start.y + dy, _start.z);
            SetAxes(dx / range, dy / range);
        }

        public void PointerUp()
        {
            transform.position = _start;
            SetAxes(0f, 0f);
        }

        void OnDisable() { SetAxes(0f, 0f); }

        void SetAxes(float h, float v)
        {
            CrossPlatformInputManager.SetAxis(horizontalAxisName, h);
            CrossPlatformInputManager.SetAxis(verticalAxisName, v);
        }
    }
}
