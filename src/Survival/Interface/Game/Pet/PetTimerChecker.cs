/*
 * Keeps per-save-slot resurrection timers for dead pets and resurrects pets whose timers have
 * expired. Timers come from ParseObjects on Awake and are padded to three slot lists. A one-second
 * interval then checks the current slot. New timers are added when an EventTamePetDie arrives or
 * when LeftTime finds none. The collection is handed back to ParseObjects on pause and quit.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Zenject;

namespace Survival.Interface.Game.Pet
{
    public class PetTimerChecker : MonoBehaviour
    {
        public PetResurrectionTimersCollection Timers;

        /// <summary>
        /// Uses the stored collection if one exists, otherwise a new one. A null or empty Timers
        /// list gets three empty lists, one per slot 0 to 2, so Timers[CurrentSlot] can be indexed.
        /// </summary>
        private void LoarTimers()
        {
            Timers = ParseObjects.instance.TimerResPetCollection;
            if (Timers == null)
            {
                Timers = new PetResurrectionTimersCollection();
            }

            if (Timers.Timers == null)
            {
                Timers.Timers = new List<List<PetRessurectionTimer>>();
                for (int i = 0; i < 3; i++)
                {
                    Timers.Timers.Add(new List<PetRessurectionTimer>());
                }
                return;
            }

            if (Timers.Timers.Count == 0)
            {
                for (int i = 0; i < 3; i++)
                {
                    Timers.Timers.Add(new List<PetRessurectionTimer>());
                }
            }
        }

        /// <summary>
        /// End time is the current network UTC time plus tame.ResTime seconds, so a ResTime of 3600
        /// ends one hour from now. If the current slot already has a timer for this pet, the new
        /// one is returned but not stored.
        /// </summary>
        public PetRessurectionTimer AddTimer(NPCTemplate template)
        {
            if (template == null)
                return null;

            var currentDate = MyNetworkTime.Instance.GetTimeUTC();

            PetRessurectionTimer timer = new PetRessurectionTimer()
            {
                EndTime = currentDate.AddSeconds(template.tame.ResTime),
                DinoName = template.name
            };


            var t = Timers.Timers[SaveController.CurrentSlot].Find(x => x.DinoName == timer.DinoName);
            if (t == null)
            {
                Timers.Timers[SaveController.CurrentSlot].Add(timer);
            }

            return timer;
        }

        public void AddTimer(EventTamePetDie arg)
        {
            AddTimer(arg.Template);
        }

        /// <summary>
        /// Does nothing for slots outside 0 to 2. Expired timers resurrect their pet and are
        /// collected first, then removed after the loop, because removing from a List during
        /// foreach throws.
        /// </summary>
        private void CheckTimers()
        {
            if (SaveController.CurrentSlot < 0 || SaveController.CurrentSlot > 2)
                return;

            var date = MyNetworkTime.Instance.GetTimeUTC();

            List<PetRessurectionTimer> toDel = new List<PetRessurectionTimer>();

            foreach (var timer in Timers.Timers[SaveController.CurrentSlot])
            {
                if (date > timer.EndTime)
                {
                    MyPlayer.instance.petCollection.Resurrect(ParseObjects.instance.npcs.GetTemplateByName(timer.DinoName));
                    toDel.Add(timer);
                }
            }
            foreach (var timer in toDel)
            {
                Timers.Timers[SaveController.CurrentSlot].Remove(timer);
            }
        }

        /// <summary>
        /// Starts a timer if the pet has none, so asking for the time left also begins the
        /// countdown. The result turns negative once the end time has passed.
        /// </summary>
        public TimeSpan LeftTime(NPCTemplate template)
        {
            var timer = Timers.Timers[SaveController.CurrentSlot].Find(x => x.DinoName == template.name);
            if (timer == null)
                timer = AddTimer(template);

            var currentDate = MyNetworkTime.Instance.GetTimeUTC();
            return timer.EndTime - currentDate;
        }

        public void DeleteTimer(string timername)
        {
            var timer = Timers.Timers[SaveController.CurrentSlot].Find(x => x.DinoName == timername);
            if (timer != null)
            {
                Timers.Timers[SaveController.CurrentSlot].Remove(timer);
            }
        }

        /// <summary>
        /// Loads the timers, then polls them every second on the main thread regardless of
        /// timeScale.
        /// </summary>
        public void Awake()
        {
            LoarTimers();
            Observable.Interval(TimeSpan.FromSeconds(1), Scheduler.MainThreadIgnoreTimeScale)
                .Subscribe(x => CheckTimers());
        }

        /// <summary>
        /// Adds a timer whenever a tamed pet dies.
        /// </summary>
        private void OnEnable()
        {
            Events.instance.AddListener<EventTamePetDie>(AddTimer);
        }

        private void OnDisable()
        {
        }

        /// <summary>
        /// Only puts the collection back into ParseObjects. Pause and quit both call this so the
        /// latest timers are held there.
        /// </summary>
        private void Save()
        {
            ParseObjects.instance.TimerResPetCollection = Timers;
        }

        private void OnApplicationPause(bool pause)
        {
            Save();
        }

        private void OnApplicationQuit()
        {
            Save();
        }
    }
}
