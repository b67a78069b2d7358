// Stand-in for the frame8 ScrollRectItemsAdapter core (a recycling scroll list for Unity UI), written from the calls src/ makes.
using UnityEngine;
using UnityEngine.UI;

namespace frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter
{
    // Toggles an item between nonExpandedSize and nonExpandedSize * expandFactor, asking the handler for each step of the animation.
    public class ExpandCollapseOnClick : MonoBehaviour
    {
        public interface ISizeChangesHandler
        {
            bool HandleSizeChangeRequest(RectTransform rt, float newSize);
            void OnExpandedStateChanged(RectTransform rt, bool expanded);
        }

        public float expandFactor = 2f;
        public float animDuration = .2f;
        [HideInInspector] public float nonExpandedSize = -1f;
        [HideInInspector] public bool expanded;
        public ISizeChangesHandler sizeChangesHandler;

        bool _animating;
        float _elapsed, _from, _to;

        void Start()
        {
            var button = GetComponent<Button>();
            if (button != null) button.onClick.AddListener(OnClicked);
        }

        public void OnClicked()
        {
            if (_animating || nonExpandedSize < 0f) return;
            _from = expanded ? nonExpandedSize * expandFactor : nonExpandedSize;
            _to = expanded ? nonExpandedSize : nonExpandedSize * expandFactor;
            _elapsed = 0f;
            _animating = true;
            if (animDuration <= 0f) Step(0f);
        }

        void Update()
        {
            if (_animating) Step(Time.unscaledDeltaTime);
        }

        void Step(float dt)
        {
            _elapsed += dt;
            float t = animDuration <= 0f || _elapsed >= animDuration ? 1f : _elapsed / animDuration;
            var rt = transform as RectTransform;
            bool accepted = sizeChangesHandler == null || sizeChangesHandler.HandleSizeChangeRequest(rt, _from + (_to - _from) * t);
            if (!accepted) { _animating = false; return; }
            if (t < 1f) return;
            _animating = false;
            expanded = !expanded;
            if (sizeChangesHandler != null) sizeChangesHandler.OnExpandedStateChanged(rt, expanded);
        }
    }
}
