/*
 * Drives AlarmImage from the reactive State, which Awake creates and subscribes to. Normal shows
 * GraySprite and Alarm shows RedSprite. The third state cycles through GlowSprites every _delay
 * seconds of unscaled time. Every state change clears the previous cycle before the new sprite is
 * applied.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Obritra
{
    public class TimerAlarm : MonoBehaviour
    {
        private CompositeDisposable _disposables = new CompositeDisposable();
        
        public ReactiveProperty<AlarmState> State;

        public enum AlarmState
        {
            Normal,
            Alarm,
            FFFUUUUUUUU
        }

        public Sprite[] GlowSprites;
        
        public Sprite GraySprite;

        public Sprite RedSprite;
        
        public Image AlarmImage;

        [SerializeField] private float _delay;
        
        private int _glowIndex;

        /// <summary>
        /// Clearing _disposables first ensures at most one glow interval runs at a time.
        /// </summary>
        private void AlarmProcess(AlarmState state)
        {
            _disposables.Clear();
            
            switch (state)
            {
                case AlarmState.Normal:
                    
                    AlarmImage.sprite = GraySprite;
                    
                    break;
                
                case AlarmState.Alarm:
                    
                    AlarmImage.sprite = RedSprite;
                    
                    break;
                
                case AlarmState.FFFUUUUUUUU:

                    AlarmImage.sprite = GlowSprites[0];

                    _glowIndex = 0;
                    
                    // Example with three glow sprites and a 0.2 s delay: sprite 0 shows at once,
                    // sprite 1 at 0.2 s, sprite 2 at 0.4 s, and sprite 0 again at 0.6 s.
                    // GlowSprites must have at least one entry.
                    Observable.Interval(TimeSpan.FromSeconds(_delay), Scheduler.MainThreadIgnoreTimeScale)
                        .Subscribe(x =>
                        {
                            _glowIndex++;
                            
                            if (_glowIndex >= GlowSprites.Length)
                            {
                                _glowIndex = 0;
                            }
                            
                            AlarmImage.sprite = GlowSprites[_glowIndex];
                        })
                        .AddTo(_disposables);
                    
                    break;
            }
        }

        private void Awake()
        {
            State = new ReactiveProperty<AlarmState>();
            
            State.Subscribe(AlarmProcess);
        }

        /// <summary>
        /// This stops the glow cycle but leaves State and the current sprite as they are. The cycle
        /// restarts only when AlarmProcess runs again.
        /// </summary>
        private void OnDisable()
        {
            _disposables.Clear();
        }
    }
}
