/*
 * Keeps a set of stopwatches for each save slot that count whole seconds while the game runs,
 * looked up by Guid. Start loads the shared collection from ParseObjects, starts a one-second tick
 * that advances only the timers in the current slot, and restarts that slot's game-start timer.
 * Pausing, quitting or destroying the object hands the collection back to ParseObjects.
 */
using Survival.Obritra;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using Zenject;

namespace Survival.Timer
{
    public class TimerChecker : MonoBehaviour
    {
        public TimerCollection Timers;

        private TimerChecker _timerChecker;
        private MenuQuestContainer _menuQuestContainer;

        /// <summary>
        /// Adds a timer to the current slot with zero ticks and the network UTC time as StartTime,
        /// and returns its new Guid.
        /// </summary>
        public Guid AddTimer()
        {
            var now = MyNetworkTime.Instance.GetTimeUTC();
            TimerDataModel newTimer = new TimerDataModel() {Guid = Guid.NewGuid(), StartTime = now, Ticks = 0};
            Timers.Timers[SaveController.CurrentSlot].Add(newTimer);
            return newTimer.Guid;
        }

        /// <summary>
        /// Reports whether the current slot's game-start Guid still matches a timer; the argument i
        /// is not read.
        /// </summary>
        public bool CheckInitStartTimer(int i)
        {
            return Timers.Timers[SaveController.CurrentSlot].AsEnumerable()
                .Where(q => q.Guid == Timers.GamestartTimers[SaveController.CurrentSlot]).ToList().Any();
        }

        /// <summary>
        /// Removes the slot's previous game-start timer, if there is one, before storing a fresh
        /// one, so each slot keeps only one.
        /// </summary>
        public void AddGameStartTimer()
        {
            var startTimer = Timers.Timers[SaveController.CurrentSlot].AsEnumerable()
                .Where(q => q.Guid == Timers.GamestartTimers[SaveController.CurrentSlot]).ToList();
            if (startTimer.Any())
            {
                RemoveTimer(startTimer.First().Guid);
            }

            Timers.GamestartTimers[SaveController.CurrentSlot] = AddTimer();
        }

        public void RemoveTimer(Guid guid)
        {
            var timer = GetTimer(guid);
            Timers.Timers[SaveController.CurrentSlot].Remove(timer);
        }

        public void ZeroTimer(Guid guid)
        {
            var timer = GetTimer(guid);
            if (timer == null)
            {
                return;
            }

            timer.Ticks = 0;

        }

        /// <summary>
        /// Returns the first timer in the current slot with that Guid, or null; timers in other
        /// slots are never found.
        /// </summary>
        private TimerDataModel GetTimer(Guid guid)
        {
            var timerList = Timers.Timers[SaveController.CurrentSlot].AsEnumerable().Where(q => q.Guid == guid).ToList();
            if (!timerList.Any())
            {
                return null;
            }

            return timerList.First();
        }

        /// <summary>
        /// Null means there is no such timer. Otherwise the result is true only once Ticks is
        /// strictly greater than seconds, so with 5 ticks and 5 seconds it is still false.
        /// </summary>
        public bool? CheckTimer(Guid guid, float seconds)
        {
            var timer = GetTimer(guid);

            if (timer == null)
            {
                return null;
            }

            return timer.Ticks > seconds;
        }

        /// <summary>
        /// The result can be negative: 12 ticks against 10 seconds returns -2. An unknown Guid
        /// throws.
        /// </summary>
        public float LeftTime(Guid guid, float seconds)
        {
            var timer = GetTimer(guid);
            if (timer == null)
            {
                throw new ArgumentOutOfRangeException();
            }

            var timeTick = timer.Ticks;

            return seconds - timeTick;
        }

        public float ProceedTimer(Guid guid)
        {
            var timer = GetTimer(guid);
            if (timer == null)
            {
                throw new ArgumentOutOfRangeException();
            }
            return timer.Ticks;
        }

        /// <summary>
        /// Slots 0 to 2 are assumed throughout. A null or empty list gets three empty slot lists,
        /// and a missing start array gets three Guid.Empty entries, which never match a timer made
        /// with Guid.NewGuid.
        /// </summary>
        private void LoarTimers()
        {
            Timers = ParseObjects.instance.TimerCollection;
            if (Timers == null)
            {
                Timers = new TimerCollection();
            }

            if (Timers.Timers == null)
            {
                Timers.Timers = new List<List<TimerDataModel>>();
                for (int i = 0; i < 3; i++)
                {
                    Timers.Timers.Add(new List<TimerDataModel>());
                }
            }
            else if (Timers.Timers.Count == 0)
            {
                for (int i = 0; i < 3; i++)
                {
                    Timers.Timers.Add(new List<TimerDataModel>());
                }
            }

            if (Timers.GamestartTimers == null)
            {
                Timers.GamestartTimers = new Guid[3];
            }
        }

        [Inject]
        public void InitTimer(TimerChecker timerChecker, MenuQuestContainer menuQuestContainer)
        {
            _timerChecker = timerChecker;
            _menuQuestContainer = menuQuestContainer;
        }

        private CompositeDisposable _disposables = new CompositeDisposable();

        /// <summary>
        /// LoarTimers must run first, because both the tick and AddGameStartTimer index Timers by
        /// slot. The tick uses a main-thread scheduler that ignores time scale and skips any slot
        /// outside 0 to 2.
        /// </summary>
        void Start()
        {
            LoarTimers();
            Observable.Interval(TimeSpan.FromSeconds(1), Scheduler.MainThreadIgnoreTimeScale)
                .Subscribe(x =>
                {
                    if (SaveController.CurrentSlot >= 0 && SaveController.CurrentSlot <= 2)
                    {
                        foreach (var timer in Timers.Timers[SaveController.CurrentSlot])
                        {
                            timer.Ticks++;
                        }
                    }
                }).AddTo(_disposables);
            _timerChecker.AddGameStartTimer();
        }

        /// <summary>
        /// Only hands the collection back to ParseObjects; no file is written here.
        /// </summary>
        void Save()
        {
            ParseObjects.instance.TimerCollection = Timers;
        }

        void OnApplicationPause(bool pause)
        {
            Save();
        }

        void OnApplicationQuit()
        {
            Save();
            _disposables.Clear();
        }

        // The island goes away on Save and exit too: hand the timers over then as well.
        void OnDestroy()
        {
            OnApplicationQuit();
        }
    }
}
