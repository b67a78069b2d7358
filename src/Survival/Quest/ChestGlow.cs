/*
 * Plays a looping star-and-glow effect on UI images that ignores time scale. CompleteGlow starts
 * three staggered star chains and pulses GlowEffect, and Stop kills every tween and hides the
 * stars. All three chains share the _currentStar index, and each chain advances it when its fade
 * ends.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Survival.Quest
{
    public class ChestGlow : MonoBehaviour
    {
        [SerializeField]
        private float _duration = 0.4f;
        public List<Image> Stars;
        private int _currentStar = 0;
        public Image GlowEffect;
        private bool _isGlow;
        private CompositeDisposable _disposables = new CompositeDisposable();

        /// <summary>
        /// Animates the star at _currentStar: it turns a full circle over ten seconds, one way for
        /// even indices and the other way for odd ones (360 - 720 = -360 degrees). It grows to
        /// twice its size and fades in and back out over two _duration periods.
        /// </summary>
        void StarsAnimation(float delay)
        {
            Stars[_currentStar].DOFade(0f, 0f).SetUpdate(true).Play().SetDelay(delay);
            Stars[_currentStar].gameObject.SetActive(true);
            var rotateTween = Stars[_currentStar].transform.DORotate(
                    new Vector3(0, 0, 360 - 720 * (_currentStar % 2)), 10f, RotateMode.FastBeyond360)
                .SetEase(Ease.Linear).SetUpdate(true).Play();
            Stars[_currentStar].transform.DOScale(Vector3.one * 2, _duration * 2f).SetEase(Ease.Linear)
                .SetUpdate(true).Play().SetDelay(delay);
            Stars[_currentStar].DOFade(1f, _duration).SetLoops(2, LoopType.Yoyo)
                .SetUpdate(true).Play().SetDelay(delay).OnComplete(() =>
                {
                    rotateTween.Kill();
                    _currentStar = (_currentStar + 1) % Stars.Count;
                    Stars[_currentStar].gameObject.SetActive(false);
                    StarsAnimation(0);
                    Stars[_currentStar].transform.localScale = Vector3.one;
                    Stars[_currentStar].transform.rotation = Quaternion.identity;
                });
        }

        /// <summary>
        /// Repeated calls do nothing until Stop clears _isGlow. With _duration 0.4, the three stars
        /// start at 0, 0.2 and 0.4 seconds, and the glow scales to 1.12 and back each second
        /// without end.
        /// </summary>
        public void CompleteGlow()
        {
            if (_isGlow)
            {
                return;
            }

            _isGlow = true;
            StarsAnimation(0);
            _currentStar = (_currentStar + 1) % Stars.Count;
            StarsAnimation(_duration / 2f);
            _currentStar = (_currentStar + 1) % Stars.Count;
            StarsAnimation(_duration);
            if (GlowEffect != null)
            {
                GlowEffect.transform.DOScale(Vector3.one * 1.12f, 1)
                    .SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetUpdate(true).Play();
            }
        }

        /// <summary>
        /// Stars stay hidden and fully transparent until CompleteGlow runs.
        /// </summary>
        void Awake()
        {
            foreach (var star in Stars)
            {
                star.gameObject.SetActive(false);
                star.color = new Color(1, 1, 1, 0);
            }
        }

        public void Stop()
        {
            _isGlow = false;
            foreach (var star in Stars)
            {
                star.DOKill();
                star.transform.DOKill();
                star.gameObject.SetActive(false);
                star.transform.localScale = Vector3.one;
            }

            if (GlowEffect != null)
            {
                GlowEffect.DOKill();
                GlowEffect.transform.DOKill();
            }
            _disposables.Clear();
        }


        void Start()
        {
        }

        void Update()
        {
        }
    }
}
