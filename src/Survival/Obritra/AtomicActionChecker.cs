/*
 * Holds the session's action log and appends events to the current save slot. Init must run
 * through injection before AddAction is called. Start takes the log from ParseObjects and assigns
 * it back every thirty minutes, and SaveLog does the same on quit.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;

namespace Survival.Obritra
{
    public class AtomicActionChecker : MonoBehaviour
    {
        public static AtomicActionChecker Instance;
        public static ObritraChecker ObritraChecker;
        public AtomicActionsLog Log;

        public static bool GameActive;

        private void LoadActions()
        {
            Log = ParseObjects.instance.ActionsLog;
        }

        public static void AddAction(AtomicAction act)
        {
            // Events are silently dropped while GameActive is false.
            if(!GameActive)
                return;
            // Relies on Instance being set, Log being loaded and a list existing for
            // SaveController.CurrentSlot.
            Instance.Log.AtomicActionsSlot[SaveController.CurrentSlot].Add(act);
        }

        [Inject]
        public void Init(ObritraChecker checker)
        {
            Instance = this;
            ObritraChecker = checker;
        }

        public void ClearLog(int slot)
        {
            Log.AtomicActionsSlot[slot].Clear();
        }

        // Use this for initialization
        private void Start ()
        {
            LoadActions();
            Observable.Interval(TimeSpan.FromMinutes(30)).Subscribe(x =>
            {
                ParseObjects.instance.ActionsLog = Log;
            }).AddTo(_disposables);
        }

        public void SaveLog()
        {
            ParseObjects.instance.ActionsLog = Log;
        }

        private void OnApplicationQuit()
        {
            SaveLog();
            _disposables.Clear();
        }

        CompositeDisposable _disposables = new CompositeDisposable();
    }
}
