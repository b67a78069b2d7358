/*
 * Drives a per-save-slot quest system on a repeating tick. Once a second on the main thread,
 * regardless of time scale, it fails started entries whose quest timer ran out. A few frames later
 * it starts the configured entries whose start conditions hold, then completes the started entries
 * whose completion conditions hold. Each condition action is judged against the slot's log of
 * atomic actions: the log is filtered by atomic kind, by time since the entry started, by a
 * coordinate rectangle, and by the Whats, Withs and Froms arrays read through reflection, and the
 * summed amounts are then compared with a target. State is shared through ParseObjects.instance
 * (the configuration plus Started, Completed and Failed lists indexed by
 * SaveController.CurrentSlot) and through the injected TimerChecker. Paid extras (repeating,
 * buying more time, skipping an action) take gold or crystal eggs from Balance, or open the shop
 * when the balance is short.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UniRx;
using UnityEngine;

using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using Survival.Interface.Game;
using Survival.Interface.Game.Tutorial;
using Survival.Timer;
using Survival.Interface.Game.Offer;
using Zenject;
using UnityEngine.SceneManagement;


namespace Survival.Obritra
{
    public class ObritraChecker : MonoBehaviour
    {
        #region Singleton

        /// <summary>
        /// Set in Init, so it points at the most recently injected instance.
        /// </summary>
        public static ObritraChecker Instance;

        #endregion

        /// <summary>
        /// Copied from ParseObjects.instance.obritra in Start; most of the code below reads
        /// ParseObjects.instance.obritra directly rather than this field.
        /// </summary>
        public ObritraConfigCollection Obritras;

        /// <summary>
        /// Maps configuration action names to atomic action class names; filled in Init and not
        /// looked up anywhere in this class.
        /// </summary>
        public Dictionary<string, string> ActionToAtomics;


        private AtomicActionChecker _atomicChecker;
        public PanelQuest Panel;

        private RewardPanel _rewardPanel;
        private QuestInfoPanel _questInfoPanel;

        private GoToShop _goToShop;
        private PanelQuest _panelQuest;
        

        private TimerChecker _timerChecker;

        public bool InDrag;


        /// <summary>
        /// Owns the once-a-second subscription made in Start; cleared on application quit and on
        /// scene unload.
        /// </summary>
        private CompositeDisposable _disposables = new CompositeDisposable();

        void LoadObritras()
        {
            Obritras = ParseObjects.instance.obritra;
        }

        /// <summary>
        /// Called by Zenject injection. It sets Instance and every collaborator that the tick in
        /// Start later uses.
        /// </summary>
        [Inject]
        public void Init(AtomicActionChecker atomicChecker, RewardPanel panel, QuestInfoPanel questInfoPanel, TimerChecker timerChecker, GoToShop goTo, PanelQuest panelQuest)
        {
            Instance = this;

            ActionToAtomics = new Dictionary<string, string>
            {
                {"Get", "AtomicGet"},
                {"Time", "AtomicTime"},
                {"Use", "AtomicUse"},
                {"Destruction", "AtomicDestruction"},
                {"Accustom", "AtomicAccustom"},
                {"Spend", "AtomicSpend"},
                {"Implement", "AtomicImplement"},
                {"Resurrect", "AtomicResurrect"},
                {"CallPet", "AtomicCallPet"},
                {"ButtonAction", "AtomicButton"}
            };

            _atomicChecker = atomicChecker;
            _rewardPanel = panel;
            _questInfoPanel = questInfoPanel;
            _timerChecker = timerChecker;
            _goToShop = goTo;
            _panelQuest = panelQuest;
        }

        void Start()
        {
            LoadObritras();

            // ClearDisposables removes itself from sceneUnloaded, so this handler fires at most
            // once for each Start.
            SceneManager.sceneUnloaded += ClearDisposables;
            // MainThreadIgnoreTimeScale uses unscaled time, so the tick keeps running while
            // Time.timeScale is zero.
            Observable
                .Interval(TimeSpan.FromSeconds(1), Scheduler.MainThreadIgnoreTimeScale)
                .Subscribe(x =>
                {
                    // Skips the tick unless the slot is 0, 1 or 2, the indices used for every
                    // per-slot list and for the atomic log.
                    if (SaveController.CurrentSlot < 0 || SaveController.CurrentSlot > 2) return;
                    // Expired quest timers are handled first, so entries that fail here are
                    // already out of Started when the delayed start and complete passes run.
                    CheckTimer();
                    CheckObritras();
                })
                .AddTo(_disposables);
        }

        #region TimeChecker

        /// <summary>
        /// True when the action time lies within [startTime, endTime], with both ends
        /// inclusive.
        /// </summary>
        public bool CheckTime(DateTime startTime, DateTime endTime, DateTime actTime)
        {
            var currTime = MyNetworkTime.Instance.GetTimeUTC();
            return (actTime <= endTime && startTime <= actTime);

        }

        /// <summary>
        /// Unlike CheckTime, both bounds are exclusive: an action stamped exactly at min or max
        /// does not count.
        /// </summary>
        public bool CheckWhen(AtomicAction action, DateTime min, DateTime max)
        {
            return (action.Time > min && action.Time < max);
        }

        #endregion

        #region WhatChecker

        /// <summary>
        /// Tries each atomic kind in turn. For the first kind that casts, a null What returns false
        /// at once and an equal Name returns true; a different Name goes on to the remaining casts,
        /// and the method returns false if none of them matches.
        /// </summary>
        public bool CheckWhatName(AtomicAction action, ActionEntityWhat item)
        {
            AtomicGet get;
            if (AtomicActionCastHelper.Cast(action, out get))
            {
                if (get.What == null) return false;
                if (get.What.Name == item.Name) return true;
            }

            AtomicDestruction destruction;
            if (AtomicActionCastHelper.Cast(action, out destruction))
            {
                if (destruction.What == null) return false;
                if (destruction.What.Name == item.Name) return true;
            }

            AtomicDrop drop;
            if (AtomicActionCastHelper.Cast(action, out drop))
            {
                if (drop.What == null) return false;
                if (drop.What.Name == item.Name) return true;
            }

            AtomicSpend spend;
            if (AtomicActionCastHelper.Cast(action, out spend))
            {
                if (spend.What == null) return false;
                if (spend.What.Name == item.Name) return true;
            }

            AtomicUse use;
            if (AtomicActionCastHelper.Cast(action, out use))
            {
                if (use.What == null) return false;
                if (use.What.Name == item.Name) return true;
            }

            AtomicAccustom accustom;
            if (AtomicActionCastHelper.Cast(action, out accustom))
            {
                if (accustom.What == null) return false;
                if (accustom.What.Name == item.Name) return true;
            }

            AtomicCallPet callPet;
            if (AtomicActionCastHelper.Cast(action, out callPet))
            {
                if (callPet.What == null) return false;
                if (callPet.What.Name == item.Name) return true;
            }

            AtomicImplement implement;
            if (AtomicActionCastHelper.Cast(action, out implement))
            {
                if (implement.What == null) return false;
                if (implement.What.Name == item.Name) return true;
            }

            AtomicResurrect resurrect;
            if (AtomicActionCastHelper.Cast(action, out resurrect))
            {
                if (resurrect.What == null) return false;
                if (resurrect.What.Name == item.Name) return true;
            }


            return false;
        }

        /// <summary>
        /// Convenience overload that throws away the difference and the sum.
        /// </summary>
        public bool CheckWhatAmount<T>(IEnumerable<T> _actionsList, float i) where T : AtomicAction
        {
            float difference, sum;
            return CheckWhatAmount(_actionsList, i, out difference, out sum);
        }

        /// <summary>
        /// Adds What.Amount over every listed atomic kind; entries with a null What add nothing.
        /// Both sides are truncated to int before comparing: sum 2.9 with target 3 gives 2 &gt;= 3,
        /// false, while sum 3.4 with target 3.9 gives 3 &gt;= 3, true. An empty sequence gives sum
        /// 0, which passes only when the target truncates to 0 or less.
        /// </summary>
        public bool CheckWhatAmount<T>(IEnumerable<T> _actionsList, float i, out float difference, out float sum) where T : AtomicAction
        {
            sum = 0.0f;

            foreach (var action in _actionsList)
            {
                AtomicGet get;
                if (AtomicActionCastHelper.Cast(action, out get))
                {
                    if (get.What != null)
                        sum += get.What.Amount;
                    continue;
                }

                AtomicDestruction destruction;
                if (AtomicActionCastHelper.Cast(action, out destruction))
                {
                    if (destruction.What != null)
                        sum += destruction.What.Amount;
                    continue;
                }

                AtomicDrop drop;
                if (AtomicActionCastHelper.Cast(action, out drop))
                {
                    if (drop.What != null)
                        sum += drop.What.Amount;
                    continue;
                }

                AtomicSpend spend;
                if (AtomicActionCastHelper.Cast(action, out spend))
                {
                    if (spend.What != null)
                    sum += spend.What.Amount;
                    continue;
                }

                AtomicUse use;
                if (AtomicActionCastHelper.Cast(action, out use))
                {
                    if (use.What != null)
                        sum += use.What.Amount;
                    continue;
                }

                AtomicAccustom accustom;
                if (AtomicActionCastHelper.Cast(action, out accustom))
                {
                    if (accustom.What != null)
                        sum += accustom.What.Amount;
                    continue;
                }

                AtomicCallPet callPet;
                if (AtomicActionCastHelper.Cast(action, out callPet))
                {
                    if (callPet.What != null)
                        sum += callPet.What.Amount;
                    continue;
                }

                AtomicImplement implement;
                if (AtomicActionCastHelper.Cast(action, out implement))
                {
                    if (implement.What != null)
                        sum += implement.What.Amount;
                    continue;
                }

                AtomicResurrect resurrect;
                if (AtomicActionCastHelper.Cast(action, out resurrect))
                {
                    if (resurrect.What != null)
                        sum += resurrect.What.Amount;
                }

                AtomicButton button;
                if (AtomicActionCastHelper.Cast(action, out button))
                {
                    if (button.What != null)
                        sum += button.What.Amount;
                }
            }
            // Positive when more is still needed: target 5 with sum 3 gives 2, and a sum above the
            // target gives a negative value.
            difference = i - sum;
            return ((int) sum >= (int) i);
        }

        #endregion

        #region WherwWithChecker

        /// <summary>
        /// Only Get, Destruction and Implement atomics carry a With here; true when their With is
        /// an instrument whose Subtype equals the requested one.
        /// </summary>
        public bool CheckWhereWithInstrumentCategory(AtomicAction action, ActionEntityWhereWithInstrument instrument)
        {
            AtomicGet get;
            if (AtomicActionCastHelper.Cast(action, out get))
            {
                ActionEntityWhereWithInstrument itemGet;
                if (ActionEntityWhatCastHelper.Cast(get.With, out itemGet))
                {
                    if (itemGet.Subtype == instrument.Subtype)
                        return true;
                }
            }

            AtomicDestruction destruction;
            if (AtomicActionCastHelper.Cast(action, out destruction))
            {
                ActionEntityWhereWithInstrument itemDestruction;
                if (ActionEntityWhatCastHelper.Cast(destruction.With, out itemDestruction))
                {
                    if (itemDestruction.Subtype == instrument.Subtype)
                        return true;
                }
            }

            AtomicImplement implement;
            if (AtomicActionCastHelper.Cast(action, out implement))
            {
                ActionEntityWhereWithInstrument itemImplement;
                if (ActionEntityWhatCastHelper.Cast(implement.With, out itemImplement))
                {
                    if (itemImplement.Subtype == instrument.Subtype)
                        return true;
                }
            }

            return false;
        }

        #endregion

        #region CastActionNEntityType

        /// <summary>
        /// True when the What of a matching atomic action has runtime type T; a null What fails the
        /// is test and falls through to the next cast.
        /// </summary>
        public bool CheckWhatActionEntityType<T>(AtomicAction action) where T : ActionEntityWhat
        {
            AtomicGet get;

            if (AtomicActionCastHelper.Cast(action, out get))
            {
                if (get.What is T)
                    return true;
            }

            AtomicDestruction destruction;
            if (AtomicActionCastHelper.Cast(action, out destruction))
            {
                if (destruction.What is T)
                    return true;
            }

            AtomicDrop drop;
            if (AtomicActionCastHelper.Cast(action, out drop))
            {
                if (drop.What is T)
                    return true;
            }

            AtomicSpend spend;
            if (AtomicActionCastHelper.Cast(action, out spend))
            {
                if (spend.What is T)
                    return true;
            }

            AtomicUse use;
            if (AtomicActionCastHelper.Cast(action, out use))
            {
                if (use.What is T)
                    return true;
            }

            AtomicAccustom accustom;
            if (AtomicActionCastHelper.Cast(action, out accustom))
            {
                if (accustom.What is T)
                    return true;
            }

            AtomicCallPet callPet;
            if (AtomicActionCastHelper.Cast(action, out callPet))
            {
                if (callPet.What is T)
                    return true;
            }

            AtomicImplement implement;
            if (AtomicActionCastHelper.Cast(action, out implement))
            {
                if (implement.What is T)
                    return true;
            }

            AtomicResurrect resurrect;
            if (AtomicActionCastHelper.Cast(action, out resurrect))
            {
                if (resurrect.What is T)
                    return true;
            }

            return false;
        }

        #endregion

        #region CheckAction

        /// <summary>
        /// Returns a new list. With null whats every row passes. Otherwise the list is a union over
        /// the entries: a named entry matches by name, while an unnamed entry matches by item
        /// subtype, by currency subtype, or (for a dino entry) takes every row. Each entry appends
        /// its own matches, so an action matched by two entries appears twice and CheckWhatAmount
        /// counts its amount twice.
        /// </summary>
        private IEnumerable<T> FillListByWhat<T>(IEnumerable<T> coordCol, ActionEntityWhat[] whats)
            where T : AtomicAction
        {
            var list = new List<T>();
            if (whats == null)
            {
                foreach (var row in coordCol)
                {
                    list.Add(row);
                }
                return list;
            }
            for (int i = 0; i < whats.Length; i++)
            {
                var what = whats[i];
                // An entry whose Name is null is not equal to String.Empty, so it also takes the
                // name-matching branch.
                if (what.Name != String.Empty)
                {
                    foreach (var atomicGet in coordCol.AsEnumerable().Where((q) => CheckWhatName(q, what)))
                    {
                        list.Add(atomicGet);
                    }
                }
                else
                {
                    // An unnamed entry that is none of item, currency or dino adds no rows.
                    ActionEntityWhatItem item;
                    if (ActionEntityWhatCastHelper.Cast(what, out item))
                        foreach (var atomicGet in coordCol.AsEnumerable().Where((q) =>
                            CheckWhatItemCategory(q, item)))
                        {
                            list.Add(atomicGet);
                        }

                    ActionEntityWhatCurrency curr;
                    if (ActionEntityWhatCastHelper.Cast(what, out curr))
                        foreach (var atomicGet in coordCol.AsEnumerable().Where((q) =>
                            CheckWhatCurrencyCategory(q, curr)))
                        {
                            list.Add(atomicGet);
                        }

                    ActionEntityWhatDino dino;
                    if (ActionEntityWhatCastHelper.Cast(what, out dino))
                    {
                        foreach (var row in coordCol)
                        {
                            list.Add(row);
                        }
                    }
                }
            }

            return list;
        }


        /// <summary>
        /// Works like FillListByWhat for the With side. Here an unnamed entry that is neither an
        /// instrument nor a currency passes every row instead of none.
        /// </summary>
        private IEnumerable<T> FillListByWhereWith<T>(IEnumerable<T> coordCol, ActionEntityWhereWith[] whereWiths)
            where T : AtomicAction
        {
            var list = new List<T>();
            if (whereWiths == null)
            {
                foreach (var row in coordCol)
                {
                    list.Add(row);
                }
                return list;
            }
            for (int i = 0; i < whereWiths.Length; i++)
            {
                var whereWith = whereWiths[i];
                if (whereWith.Name != string.Empty)
                {
                    foreach (var atomicWith in coordCol.AsEnumerable().Where((q) => CheckWhereWithName(q, whereWith)))
                    {
                        list.Add(atomicWith);
                    }
                }
                else
                {
                    ActionEntityWhereWithInstrument inst;
                    if (ActionEntityWhatCastHelper.Cast(whereWith, out inst))
                        foreach (var atomicGet in coordCol.AsEnumerable().Where((q) =>
                            CheckWhereWithInstrumentCategory(q, inst)))
                        {
                            list.Add(atomicGet);
                        }

                    ActionEntityWhereWithCurrency curr;
                    if (ActionEntityWhatCastHelper.Cast(whereWith, out curr))
                        foreach (var atomicGet in coordCol.AsEnumerable().Where((q) =>
                            CheckWhereWithCurrencyCategory(q, curr)))
                        {
                            list.Add(atomicGet);
                        }

                    // Both out values come from the casts above; when neither cast produced a
                    // value the entry is treated as no restriction.
                    if ((curr == null) && (inst == null))
                    {
                        foreach (var row in coordCol)
                        {
                            list.Add(row);
                        }
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// A named From entry requires both an equal From name and the same From entity runtime
        /// type. An unnamed entry requires only the type match. Null whereFroms passes every row.
        /// </summary>
        private IEnumerable<T> FillListByWhereFrom<T>(IEnumerable<T> coordCol, ActionEntityWhereFrom[] whereFroms)
            where T : AtomicAction
        {
            var list = new List<T>();
            if (whereFroms == null)
            {
                foreach (var row in coordCol)
                {
                    list.Add(row);
                }
                return list;
            }
            for (int i = 0; i < whereFroms.Length; i++)
            {
                var whereFrom = whereFroms[i];
                if (whereFrom.Name != String.Empty)
                {
                    foreach (var atomicFrom in coordCol.AsEnumerable().Where((q) => CheckWhereFromName(q, whereFrom))
                        .ToList()
                        .AsEnumerable()
                        .Where((q) => CheckWhereFromType(q, whereFrom)))
                    {
                        list.Add(atomicFrom);
                    }
                }
                else
                {
                    {
                        foreach (var atomicFrom in coordCol.AsEnumerable().Where((q) => CheckWhereFromType(q, whereFrom))
                        )
                        {
                            list.Add(atomicFrom);
                        }
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Builds the set of log entries that count toward one action. It keeps entries whose
        /// atomic class corresponds to U (see CheckActionType), stamped at or after the entry's
        /// StartTime, and lying inside act.Coords. It then narrows them by the Whats, Withs and
        /// Froms arrays, in that order. Those arrays are found by field name on typeof(U), the
        /// static type, so callers must pass the concrete action type or the filters are not
        /// applied.
        /// </summary>
        private IEnumerable<T> FillAtomicActionList<T, U>(List<T> list, U act, Obritra obritra)
            where T : AtomicAction
            where U : Action, new()
        {
            List<T> retrivedList = new List<T>();
            
            for (int i = 0; i < list.Count; i++)
            {
                if (CheckActionType(list[i], typeof(U)))
                {
                    retrivedList.Add(list[i]);
                }
            }

            var coordinates = new List<T>();

            foreach (var action in retrivedList)
            {
                T temp;
                if (AtomicActionCastHelper.Cast(action, out temp))
                {
                    coordinates.Add(temp);
                }
            }

            // The Where calls below are deferred. The time and rectangle filters run only when a
            // FillListBy method enumerates the sequence, or when the caller does.
            var coordCol = coordinates as IEnumerable<T>;

            var start = obritra.Properties.StartTime;

            // DateTime.MaxValue makes this a start-time-only check; entries logged before the
            // entry started are ignored.
            coordCol = coordCol.AsEnumerable().Where(
                (q) => CheckTime(start, DateTime.MaxValue, q.Time));
            coordCol = coordCol.AsEnumerable().Where(
                (q) => CheckCoordinates(act.Coords, q.Position.X, q.Position.Z));

            var fiels = typeof(U).GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);

            var whatFields = fiels.AsEnumerable().Where((q) => q.Name == "Whats");
            var fromFields = fiels.AsEnumerable().Where((q) => q.Name == "Froms");
            var withFields = fiels.AsEnumerable().Where((q) => q.Name == "Withs");

            // Each filter receives the previous filter's output, so the three restrictions are
            // combined with AND. Within each array they are combined with OR.
            if (whatFields.Any())
                coordCol = FillListByWhat(coordCol, whatFields.First().GetValue(act) as ActionEntityWhat[]);


            if (withFields.Any())
                coordCol = FillListByWhereWith(coordCol, withFields.First().GetValue(act) as ActionEntityWhereWith[]);

            if (fromFields.Any())
                coordCol = FillListByWhereFrom(coordCol, fromFields.First().GetValue(act) as ActionEntityWhereFrom[]);

            return coordCol;
        }

        /// <summary>
        /// An action already marked Check returns true without touching the log, so once met it
        /// stays met. Otherwise the result is stored in act.Check. Example: target 5 and two
        /// matching Get entries after start with amounts 3 and 2 give sum 5 and Check = true.
        /// </summary>
        private bool CheckObritraGenericAction<T, U>(List<T> list, U act, Obritra obritra)
            where T : AtomicAction
            where U : Action, new()
        {
            if (act.Check)
                return true;
            var coordCol = FillAtomicActionList(list, act, obritra);
            return (act.Check = CheckWhatAmount(coordCol, RequiredAmount(act)));
        }

        /// <summary>
        /// True when the log holds any AtomicDeath stamped at or after the entry's start time; the
        /// death's position is not examined.
        /// </summary>
        private bool CheckDeathInZone<T>(List<T> list, Obritra obritra) where T : AtomicAction
        {
            AtomicDeath death;
            var coordCol = list.AsEnumerable().Where(q => AtomicActionCastHelper.Cast(q, out death));
            var coordinates = new List<AtomicDeath>();
            foreach (var action in coordCol)
            {
                AtomicDeath temp;
                if (AtomicActionCastHelper.Cast(action, out temp))
                {
                    coordinates.Add(temp);
                }
            }

            var start = obritra.Properties.StartTime;

            return coordinates.AsEnumerable().Where(q => CheckTime(start, DateTime.MaxValue, q.Time)).ToList().Any();
        }

        /// <summary>
        /// The action's own timer decides the result. When that check returns null, the slot's
        /// game-start timer is checked against the same target, and if that is null too an
        /// ArgumentOutOfRangeException is thrown. The side effects run after the result is computed
        /// and do not change it.
        /// </summary>
        private bool CheckTimer<T>(List<T> list, Time time,Obritra obritra) where T : AtomicAction
        {
            var isTimerZero = _timerChecker.CheckTimer(time.TimerGuid, RequiredAmount(time)) ??
                              _timerChecker.CheckTimer(_timerChecker.Timers.GamestartTimers[SaveController.CurrentSlot], RequiredAmount(time)) ??
                              throw new ArgumentOutOfRangeException();

            // For an accumulating Time action, any death since start fails the whole entry through
            // FailObritra, which also removes it from Started.
            if (time.Accumulate)
            {
                if (CheckDeathInZone(list, obritra))
                {
                    FailObritra(obritra);
                }
            }

            // Being outside the action's rectangle resets its timer, so the required time has to
            // be spent inside the area without leaving.
            if (!CheckCoordinates(time.Coords, SceneIsland.instance.player.position.x, SceneIsland.instance.player.position.z))
            {
                _timerChecker.ZeroTimer(time.TimerGuid);
            }

            return isTimerZero;
        }

        #endregion

        #region CheckConditions

        /// <summary>
        /// Counts what the player holds now, by template name or otherwise by subtype, and divides
        /// by the target. Example: 3 held against a target of 5 gives 0.6. The result is not
        /// clamped, and because this is float division a zero target does not throw.
        /// </summary>
        private float PercentInventory(Get get, out float sum)
        {
            sum = 0;
            foreach (var What in get.Whats)
            {
                ActionEntityWhatItem whatItemGet;
                if (ActionEntityWhatCastHelper.Cast(What, out whatItemGet))
                {
                    if (whatItemGet.Name != string.Empty)
                        sum += MyPlayer.instance.items.GetItemCountByTemplateId(whatItemGet.Name);
                    else if (whatItemGet.Subtype != ItemSubtypes.None)
                        sum += MyPlayer.instance.items.GetSubtypeCountByTemplateSubtype(whatItemGet.Subtype);
                }
            }
            // Entries that are not items, or that have an empty Name and Subtype None, add nothing
            // to sum.
            return sum / RequiredAmount(get);
        }

        /// <summary>
        /// Snapshot check against the inventory rather than the log: items held before the start
        /// count, and using items up lowers the progress again.
        /// </summary>
        public bool CheckInventory(Get get)
        {
            var sum = 0;
            foreach (var What in get.Whats)
            {
                ActionEntityWhatItem whatItemGet;
                if (ActionEntityWhatCastHelper.Cast(What, out whatItemGet))
                {
                    if (whatItemGet.Name != string.Empty)
                        sum += MyPlayer.instance.items.GetItemCountByTemplateId(whatItemGet.Name);
                    else if (whatItemGet.Subtype != ItemSubtypes.None)
                        sum += MyPlayer.instance.items.GetSubtypeCountByTemplateSubtype(whatItemGet.Subtype);
                }
            }
            return sum >= RequiredAmount(get);
        }

        /// <summary>
        /// Routes each configuration action to its check. A Get with Accumulate counts logged gains
        /// since start; any other Get checks the current inventory. Time goes to the timer check.
        /// Every other known kind uses the log filter. Unrecognised kinds return false.
        /// </summary>
        public bool CheckObritraAction(List<AtomicAction> list, Action action, Obritra obritra)
        {
            Get get;
            if (ActionCastHelper.Cast(action, out get))
            {
                if (get.Accumulate)
                {
                    return CheckObritraGenericAction(list, get, obritra);
                }
                else
                {
                    return CheckInventory(get);
                }
            }

            Use use;
            if (ActionCastHelper.Cast(action, out use))
            {
                return CheckObritraGenericAction(list, use, obritra);
            }

            Destruction destruction;
            if (ActionCastHelper.Cast(action, out destruction))
            {
                return CheckObritraGenericAction(list, destruction, obritra);
            }

            Accustom accustom;
            if (ActionCastHelper.Cast(action, out accustom))
            {
                return CheckObritraGenericAction(list, accustom, obritra);
            }

            Spend spend;
            if (ActionCastHelper.Cast(action, out spend))
            {
                return CheckObritraGenericAction(list, spend, obritra);
            }

            Implement implement;
            if (ActionCastHelper.Cast(action, out implement))
            {
                return CheckObritraGenericAction(list, implement, obritra);
            }

            Resurrect resurrect;
            if (ActionCastHelper.Cast(action, out resurrect))
            {
                return CheckObritraGenericAction(list, resurrect, obritra);
            }

            CallPet callPet;
            if (ActionCastHelper.Cast(action, out callPet))
            {
                return CheckObritraGenericAction(list, callPet, obritra);
            }

            Time time;
            if (ActionCastHelper.Cast(action, out time))
            {
                return CheckTimer(list, time, obritra);
            }

            ButtonAction buttonAction;
            if (ActionCastHelper.Cast(action, out buttonAction))
            {
                return CheckObritraGenericAction(list, buttonAction, obritra);
            }

            return false;
        }

        /// <summary>
        /// Keeps one weighted action per condition. Weights are turned into running totals and a
        /// roll in [0, total] picks the first total the roll does not exceed. Example: weights 1
        /// and 3 give thresholds 1 and 4; a roll of 2.5 passes 1 and stops at index 1. Unweighted
        /// actions stay. All weighted ones are removed and the chosen one is appended at the end.
        /// </summary>
        private void SetActionByWeight(ref Condition condition)
        {
            var weightedActions = condition.Actions.Where(q => q.Weight != null).ToList();
            float sumWeigt = 0f;
            List<float> thresholds = new List<float>();
            foreach (var act in weightedActions)
            {
                sumWeigt += act.Weight.Value;
                float prevThreshold = sumWeigt;
                thresholds.Add(prevThreshold);
            }

            float randomResult = UnityEngine.Random.Range(0, sumWeigt);
            // With no weighted actions the condition is left unchanged; the roll above is simply
            // discarded.
            if (thresholds.Count < 1) return;

            int iAct = 0;
            // The float overload of Random.Range can return the total itself, which equals the
            // last threshold, so the index cannot run past the list.
            while (randomResult > thresholds[iAct])
            {
                ++iAct;
            }
            foreach (var act in weightedActions)
            {
                condition.Actions.Remove(act);
            }
            var chosenAction = weightedActions[iAct];
            condition.Actions.Add(chosenAction);
        }

        /// <summary>
        /// Fixes the target for this run. Without MaxAmount the target is Amount; otherwise it is
        /// rolled between Amount and MaxAmount.
        /// </summary>
        private void SetRandomAmount(ref Action action)
        {
            if (!action.MaxAmount.HasValue)
            {
                action.CurrentAmount = action.Amount;
                return;
            }
            var randomAmount = UnityEngine.Random.Range(action.Amount, action.MaxAmount.Value);
            action.CurrentAmount = randomAmount;
        }

        /// <summary>
        /// The target an action must reach: the amount rolled at start when MaxAmount is set,
        /// otherwise Amount.
        /// </summary>
        public float RequiredAmount(Action act)
        {
            // Example: Amount 5 and MaxAmount 10 with a roll of 7 give 7. A roll of 5, or a roll
            // below Amount, gives Amount.
            return (act.MaxAmount.HasValue && act.CurrentAmount > act.Amount) ? act.CurrentAmount : act.Amount;
        }

        /// <summary>
        /// A condition is met when at least need of its actions pass; Choice 0 means all of them.
        /// Every action is re-evaluated and its Check overwritten even after need is reached, so
        /// side effects such as timer resets run for each action. Example: 3 actions, Choice 2, two
        /// passing gives true. The result is true only when every condition is met, and it is true
        /// for an empty condition list.
        /// </summary>
        private bool CheckAllConditions(List<AtomicAction> list, ref List<Condition> conditions, ref Obritra obritra)
        {
            var completes = new List<bool>();
            foreach (var complete in conditions)
            {
                int need;
                if (complete.Choice == 0)
                {
                    need = complete.Actions.Count;
                }
                else
                {
                    need = complete.Choice;
                }
                int actualChecks = 0;
                foreach (var act in complete.Actions)
                {
                    act.Check = CheckObritraAction(list, act, obritra);
                    if (act.Check)
                    {
                        ++actualChecks;
                    }
                }
                if (actualChecks >= need)
                {
                    completes.Add(true);
                }
                else
                {
                    completes.Add(false);
                }
            }

            foreach (var complete in completes)
            {
                if (complete == false)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The Starts actions' Check flags are written on the entry passed by ref, which
        /// CheckStarts passes as the configuration array element itself.
        /// </summary>
        public bool CheckObritraStart(List<AtomicAction> list, ref Obritra obritra)
        {
            return CheckAllConditions(list, ref obritra.Starts, ref obritra);
        }

        /// <summary>
        /// StartTime is set even when there is no quest timer; it is the cutoff every log filter
        /// for this entry uses. A timer is created only when Timer is present and nonzero.
        /// </summary>
        private void SetTimer(Obritra obritra)
        {
            if (obritra.Properties == null) return;
            var currTime = MyNetworkTime.Instance.GetTimeUTC();
            obritra.Properties.StartTime = currTime;
            if ((obritra.Properties.Timer == null) ||
                Math.Abs(obritra.Properties.Timer.Timer) < float.Epsilon) return;
            obritra.Properties.Timer.TimerGuid = _timerChecker.AddTimer();
        }

        /// <summary>
        /// Each Time action gets its own timer, and its id is stored on the action for CheckTimer
        /// and PercentTimer.
        /// </summary>
        private void SetConditionActionTimer(ref Time time)
        {
            time.TimerGuid = _timerChecker.AddTimer();
        }

        /// <summary>
        /// Prepares an obritra for a fresh run. It picks one weighted action per complete
        /// condition, clears Check and rolls target amounts. Then it starts the quest timer and
        /// each Time action's timer, and adds the obritra to the slot's started list. The object
        /// is changed in place and that same object is added.
        /// </summary>
        private void StartObritra(Obritra obritra)
        {
            // Runs in two passes: the weight pick and amount roll come first, and Time actions get
            // fresh timers only after SetTimer has stamped the start time.
            for (int i = 0; i < obritra.Completes.Count; i++)
            {
                var complete = obritra.Completes[i];
                SetActionByWeight(ref complete);
                obritra.Completes[i] = complete;
                for (int j = 0; j < obritra.Completes[i].Actions.Count; j++)
                {
                    var action = obritra.Completes[i].Actions[j];
                    // Clears flags left over from an earlier run, because
                    // CheckObritraGenericAction returns true early for any action already marked
                    // Check.
                    action.Check = false;
                    SetRandomAmount(ref action);
                    obritra.Completes[i].Actions[j] = action;
                }
            }

            SetTimer(obritra);

            foreach (var complete in obritra.Completes)
            {
                foreach (var action in complete.Actions)
                {
                    Time time;
                    if (ActionCastHelper.Cast(action, out time))
                    {
                        SetConditionActionTimer(ref time);
                    }
                }
            }

            Analytics.QuestStart(obritra.Name);

            ParseObjects.instance.CurrentUserObritras.Started[SaveController.CurrentSlot].Add(obritra);

            // Starting these named entries advances the matching tutorial step.
            if (obritra.Name.Equals("quest_002"))
            {
                SceneTutorial.instance.tutorialController.NextStepEnergy();
            }

            if (obritra.Name.Equals("quest_003"))
            {
                SceneTutorial.instance.tutorialController.NextStepRope();
            }

            if (obritra.Name.Equals("quest_006"))
            {
                SceneTutorial.instance.tutorialController.NextStepHunt();
            }

            if (obritra.Name.Equals("quest_007"))
            {
                SceneTutorial.instance.tutorialController.NextStepBonFire();
            }
        }

        #endregion

        #region Starts

        /// <summary>
        /// Goes through each rarity group of configured obritras. If any started quest in the
        /// group has a Weight, the whole group is skipped this tick, which keeps at most one
        /// weighted quest of that group running. Otherwise every eligible unweighted quest starts,
        /// and at most one weighted candidate is started by weighted roll.
        /// </summary>
        private void CheckStarts()
        {
            for (int i = 0; i < ParseObjects.instance.obritra.Incindents.Length; i++)
            {
                List<Obritra> toStart = new List<Obritra>();
                var startedObritras = ParseObjects.instance.CurrentUserObritras.Started[SaveController.CurrentSlot];
                var obritrasOfRarity = ParseObjects.instance.obritra.Incindents[i].Incindents;
                // Intersect uses the type's default equality, while the checks below compare by
                // name through ObritraNameComparer.
                var startedCharForRarity = startedObritras.Intersect(obritrasOfRarity).ToList();

                // Despite its name, this flag is set when a started entry of this group has a
                // Weight, and the whole group is then skipped.
                bool notWeighted = false;
                if (startedCharForRarity.Any())
                {
                    foreach (var obritra in startedCharForRarity)
                    {
                        if (obritra.Weight != null)
                            notWeighted = true;
                    }
                }

                if (!notWeighted)
                {
                    for (int j = 0; j < ParseObjects.instance.obritra.Incindents[i].Incindents.Length; j++)
                    {
                        if (!ParseObjects.instance.CurrentUserObritras.Started[SaveController.CurrentSlot].Contains(
                            ParseObjects.instance.obritra.Incindents[i].Incindents[j],
                            new ObritraNameComparer()))
                        {
                            // An entry that already completed or failed is started again only when
                            // Repeats is set and its Repeats count is not 0.
                            if (ParseObjects.instance.CurrentUserObritras.Completed[SaveController.CurrentSlot].Contains(
                                    ParseObjects.instance.obritra.Incindents[i].Incindents[j],
                                    new ObritraNameComparer()) ||
                                ParseObjects.instance.CurrentUserObritras.Failed[SaveController.CurrentSlot].Contains(
                                    ParseObjects.instance.obritra.Incindents[i].Incindents[j],
                                    new ObritraNameComparer()))
                            {
                                if (ParseObjects.instance.obritra.Incindents[i].Incindents[j].Properties.Repeats ==
                                    null ||
                                    ParseObjects.instance.obritra.Incindents[i].Incindents[j].Properties.Repeats
                                        .Repeats == 0)
                                    continue;
                            }

                            // Start conditions are checked against this slot's log, and ref passes
                            // the configuration array element so its Check flags are updated in
                            // place.
                            if (CheckObritraStart(_atomicChecker.Log.AtomicActionsSlot[SaveController.CurrentSlot],
                                ref ParseObjects.instance.obritra.Incindents[i].Incindents[j]))
                            {
                                // Unweighted candidates start at once; weighted ones wait for the
                                // single draw below.
                                if (ParseObjects.instance.obritra.Incindents[i].Incindents[j].Weight == null)
                                {
                                    StartObritra(ParseObjects.instance.obritra.Incindents[i].Incindents[j]);
                                }
                                else
                                {
                                    toStart.Add(ParseObjects.instance.obritra.Incindents[i].Incindents[j]);
                                }
                            }
                        }
                    }

                    // Running totals as in SetActionByWeight. Example: weights 2 and 6 give
                    // thresholds 2 and 8, and a roll of 5 starts the second candidate.
                    float sumWeigt = 0f;
                    var chances = new List<float>();
                    foreach (var obritra in toStart)
                    {
                        if (obritra.Weight != null)
                        {
                            sumWeigt += obritra.Weight.Value;
                            float prevThreshold = sumWeigt;
                            chances.Add(prevThreshold);
                        }
                    }

                    {
                        float randomChance = UnityEngine.Random.Range(0, sumWeigt);
                        // With no weighted candidates the continue moves straight on to the next
                        // rarity group.
                        if (chances.Count < 1) continue;

                        int iChance = 0;

                        while (randomChance > chances[iChance])
                        {
                            ++iChance;
                        }

                        StartObritra(toStart[iChance]);
                        // Five ticks is a sub-millisecond delay, so the quest lists refresh on a
                        // following scheduler pass after the start.
                        Observable
                            .Timer(TimeSpan.FromTicks(5), Scheduler.MainThreadIgnoreTimeScale)
                            .Subscribe(x =>
                            {
                                Panel.UpdateQuestScroll();
                                Panel.MenuQuestContainer.UpdateQuestScroll();
                            });
                    }
                }
            }
        }

        #endregion

        

        

        /// <summary>
        /// Buys another run of an entry. The passed object is first replaced by the same-named
        /// instance stored in Completed or, failing that, in Started. Nothing happens without a
        /// Cost, or when a limited Count has dropped below 1. After payment Repeats goes up by one,
        /// Cost is multiplied by Ratio (100 at Ratio 1.5 becomes 150), a limited Count goes down by
        /// one, and the entry leaves both lists so CheckStarts can start it again.
        /// </summary>
        public void AddRepeat(Obritra obritra)
        {
            if (ParseObjects.instance.CurrentUserObritras.Completed[SaveController.CurrentSlot].ToList().Contains(obritra, new ObritraNameComparer()))
            {
                obritra = ParseObjects.instance.CurrentUserObritras.Completed[SaveController.CurrentSlot].ToList()
                    .Find(x => x.Name == obritra.Name);
            }
            else if (ParseObjects.instance.CurrentUserObritras.Started[SaveController.CurrentSlot].ToList().Contains(obritra, new ObritraNameComparer()))
            {
                obritra = ParseObjects.instance.CurrentUserObritras.Started[SaveController.CurrentSlot].ToList().Find(x => x.Name == obritra.Name);
            }
            if (obritra.Properties.Repeats.Cost == null) return;
            if (obritra.Properties.Repeats.Count != null &&
                obritra.Properties.Repeats.Count.Value < 1) return;

            // Currencies other than gold and crystal eggs fall out of the switch with no charge,
            // and the repeat still goes ahead.
            switch (obritra.Properties.Repeats.Currency)
            {
                case Currency.GOLD:
                    {
                        // When the balance is short, the shop opens, both quest panels close, and
                        // nothing is changed.
                        if (Balance.golds < obritra.Properties.Repeats.Cost.Value)
                        {
                            _goToShop.PanelShow(Currency.GOLD);
                            _questInfoPanel.Hide();
                            _panelQuest.Hide();
                            return;
                        }else
                            Balance.golds -= obritra.Properties.Repeats.Cost.Value;
                    }
                    break;
                case Currency.CRYSTAL_EGG:
                {
                    if (Balance.crystalEgg < obritra.Properties.Repeats.Cost.Value)
                    {
                        _goToShop.PanelShow(Currency.CRYSTAL_EGG);
                        _questInfoPanel.Hide();
                        _panelQuest.Hide();
                        return;
                    }
                    Balance.crystalEgg -= obritra.Properties.Repeats.Cost.Value;
                }
                    break;
            }

            // These are nullable values, so a null Repeats stays null after + 1 and a null Ratio
            // makes Cost null.
            obritra.Properties.Repeats.Repeats = obritra.Properties.Repeats.Repeats + 1;
            obritra.Properties.Repeats.Cost =
                obritra.Properties.Repeats.Cost * obritra.Properties.Repeats.Ratio;
            if (obritra.Properties.Repeats.Count != null)
                obritra.Properties.Repeats.Count = obritra.Properties.Repeats.Count - 1;

            // Remove uses the list's default equality, which is why the stored instance was looked
            // up first.
            if (ParseObjects.instance.CurrentUserObritras.Completed[SaveController.CurrentSlot].ToList().Contains(obritra, new ObritraNameComparer()))
            {
                ParseObjects.instance.CurrentUserObritras.Completed[SaveController.CurrentSlot].Remove(obritra);
            }

            if (ParseObjects.instance.CurrentUserObritras.Started[SaveController.CurrentSlot].ToList().Contains(obritra, new ObritraNameComparer()))
            {
                ParseObjects.instance.CurrentUserObritras.Started[SaveController.CurrentSlot].Remove(obritra);
            }

            // Reruns the start pass at once instead of waiting for the next tick.
            CheckStarts();
        }

        #region AllActions

        /// <summary>
        /// Returns the amount still missing (target minus the logged sum since start), which is
        /// negative once the target is exceeded; SkipAction uses it to price a skip.
        /// </summary>
        private float DiffEntities<T>(T act, Obritra obritra) where T : Action, new()
        {
            var coordCol = FillAtomicActionList(_atomicChecker.Log.AtomicActionsSlot[SaveController.CurrentSlot], act, obritra);

            float difference, sum;
            CheckWhatAmount(coordCol, RequiredAmount(act), out difference, out sum);
            return difference;
        }

        /// <summary>
        /// Each completion condition gets an equal share of 1, and each action an equal share of
        /// its condition. Example: two conditions, the first with two actions and the second with
        /// one, give shares 0.25, 0.25 and 0.5; with the first action done and the second at 40
        /// percent the result is 0.25 + 0.1 = 0.35. Choice is not considered here. With no
        /// conditions the loop does not run and the result is 0.
        /// </summary>
        public float ComputeCompletionPercentage(Obritra obritra)
        {
            float percentage = 0.0f;
            var completesPercent = 1f / obritra.Completes.Count;
            foreach (var complete in obritra.Completes)
            {
                var actionPercent = completesPercent / complete.Actions.Count;
                foreach (var action in complete.Actions)
                {
                    float percent;
                    if (action.Check)
                        percent = 1f;
                    else
                        percent = Mathf.Clamp(PercentEntities(action, obritra), 0, 1f);
                    percentage += percent * actionPercent;
                }
            }

            return percentage;
        }

        public float PercentEntities(Action action, Obritra obritra)
        {
            float sum;
            return PercentEntities(action, obritra, out sum);
        }


        /// <summary>
        /// The same routing as CheckObritraAction, but it reports progress as sum divided by
        /// target. Any action that matches none of the casts above is treated as Time.
        /// </summary>
        public float PercentEntities(Action action, Obritra obritra, out float sum)
        {
            Get get;
            if (ActionCastHelper.Cast(action, out get))
            {
                if (get.Accumulate)
                    return PercentGenericEntities(get, obritra, out sum);
                return PercentInventory(get, out sum);
            }

            Use use;
            if (ActionCastHelper.Cast(action, out use))
            {
                return PercentGenericEntities(use, obritra, out sum);
            }

            Destruction destruction;
            if (ActionCastHelper.Cast(action, out destruction))
            {
                return PercentGenericEntities(destruction, obritra, out sum);
            }

            Accustom accustom;
            if (ActionCastHelper.Cast(action, out accustom))
            {
                return PercentGenericEntities(accustom, obritra, out sum);
            }

            Spend spend;
            if (ActionCastHelper.Cast(action, out spend))
            {
                return PercentGenericEntities(spend, obritra, out sum);
            }

            Implement implement;
            if (ActionCastHelper.Cast(action, out implement))
            {
                return PercentGenericEntities(implement, obritra, out sum);
            }

            Resurrect resurrect;
            if (ActionCastHelper.Cast(action, out resurrect))
            {
                return PercentGenericEntities(resurrect, obritra, out sum);
            }

            CallPet callPet;
            if (ActionCastHelper.Cast(action, out callPet))
            {
                return PercentGenericEntities(callPet, obritra, out sum);
            }

            ButtonAction buttonAction;
            if (ActionCastHelper.Cast(action, out buttonAction))
            {
                return PercentGenericEntities(buttonAction, obritra, out sum);
            }

            Time time;
            ActionCastHelper.Cast(action, out time);

            return PercentTimer(time, out sum);
        }

        public float PercentTimer(Time time)
        {
            float sum;
            return PercentTimer(time, out sum);
        }

        /// <summary>
        /// Progress of the action's own timer. Example: 30 elapsed against a target of 120 gives
        /// 0.25.
        /// </summary>
        public float PercentTimer(Time time, out float sum)
        {
            sum = _timerChecker.ProceedTimer(time.TimerGuid);
            return sum/RequiredAmount(time);
        }

        public float PercentGenericEntities<T>(T act, Obritra obritra) where T : Action, new()
        {
            float sum;
            return PercentGenericEntities(act, obritra, out sum);
        }
        /// <summary>
        /// Sums the same filtered log entries that the completion check uses, then divides by the
        /// target. Example: 4 of 10 gives 0.4. The value can exceed 1 and is clamped only in
        /// ComputeCompletionPercentage.
        /// </summary>
        public float PercentGenericEntities<T>(T act, Obritra obritra, out float sum) where T : Action, new()
        {
            var coordCol = FillAtomicActionList(_atomicChecker.Log.AtomicActionsSlot[SaveController.CurrentSlot], act, obritra);

            float difference;
            CheckWhatAmount(coordCol, RequiredAmount(act), out difference, out sum);
            return sum/RequiredAmount(act);
        }

        /// <summary>
        /// Pays to mark an action as done. A constant switch charges Cost truncated to int; any
        /// other switch charges missing amount times Cost. Example: 3 missing at a Cost of 2.5
        /// charges 7. When the balance is short, the shop opens and Check stays unchanged. The flag
        /// lasts only for kinds that go through CheckObritraGenericAction; non-accumulating Get and
        /// Time actions are re-evaluated on each tick and their Check is overwritten.
        /// </summary>
        public void SkipAction<T>(ref T act, Obritra obritra) where T : Action, new()
        {
            // Actions without a skip currency cannot be skipped.
            if (!act.CurrencySkip.HasValue) return;
            switch (act.CurrencySkip.Value)
            {
                case Currency.GOLD:
                    {
                        int cost;
                        if (act.Switch == SkipSwitch.constant)
                        {
                            cost = (int) act.Cost;
                        }
                        else
                        {
                            cost = (int) (DiffEntities(act, obritra)*act.Cost);
                        }
                        if(Balance.golds < cost)
                        {
                            _goToShop.PanelShow(Currency.GOLD);
                            _questInfoPanel.Hide();
                            _panelQuest.Hide();
                            return;
                        } else
                            Balance.golds -= cost;
                        act.Check = true;
                    }
                    break;
                case Currency.CRYSTAL_EGG:
                {
                    int cost;
                    if (act.Switch == SkipSwitch.constant)
                    {
                        cost = (int)act.Cost;
                    }
                    else
                    {
                        cost = (int)(DiffEntities(act, obritra) * act.Cost);
                    }

                    if (Balance.crystalEgg < cost)
                    {
                        _goToShop.PanelShow(Currency.CRYSTAL_EGG);
                        _questInfoPanel.Hide();
                        _panelQuest.Hide();
                        return;
                    }

                    Balance.crystalEgg -= cost;
                    act.Check = true;
                }
                    break;
            }
        }

        #endregion

        #region Complete

        /// <summary>
        /// Index variant used by the timer sweep. It lowers Repeats by one (a null value stays
        /// null) and moves the entry to Failed. Unlike the object overload, it does not rerun
        /// CheckStarts.
        /// </summary>
        private void FailObritra(int i)
        {
            var obritra = ParseObjects.instance.CurrentUserObritras.Started[SaveController.CurrentSlot][i];
            if (obritra.Properties.Repeats != null)
                obritra.Properties.Repeats.Repeats = obritra.Properties.Repeats.Repeats - 1;
            ParseObjects.instance.CurrentUserObritras.Failed[SaveController.CurrentSlot].Add(obritra);
            ParseObjects.instance.CurrentUserObritras.Started[SaveController.CurrentSlot].RemoveAt(i);
            WorldEvents.EventCompleteQuest();
        }

        /// <summary>
        /// Finds the started entry by name and does nothing if there is none. After moving it to
        /// Failed it reruns CheckStarts, which can start other entries during the current pass. The
        /// same quest-completed event fires for failures.
        /// </summary>
        public void FailObritra(Obritra obritra)
        {
            var failedObritra = ParseObjects.instance.CurrentUserObritras.Started[SaveController.CurrentSlot].ToList().Find(x => x.Name == obritra.Name);
            if (failedObritra == null) return;
            if (failedObritra.Properties.Repeats != null && failedObritra.Properties.Repeats.Repeats != null)
                failedObritra.Properties.Repeats.Repeats -= 1;
            ParseObjects.instance.CurrentUserObritras.Failed[SaveController.CurrentSlot].Add(failedObritra);
            ParseObjects.instance.CurrentUserObritras.Started[SaveController.CurrentSlot].Remove(failedObritra);
            CheckStarts();
            WorldEvents.EventCompleteQuest();
        }


        /// <summary>
        /// Builds a localization key from the entity's runtime type name. Quest entities use Name
        /// as the key, dino entities prefix it with #, and all others wrap it as #GameIcon + Name +
        /// Info, so a Name of Wood looks up #GameIconWoodInfo.
        /// </summary>
        private void CheckSingleActionWhatEntityPlacer<T>(T actEntity, StringBuilder whatsString) where T : ActionEntityWhat
        {
            switch (actEntity.GetType().Name)
            {
                case "ActionEntityWhatObritra":
                    whatsString.Append(Localization.GetText((actEntity.Name)));
                    break;
                case "ActionEntityWhatDino":
                    whatsString.Append(Localization.GetText(("#" + actEntity.Name)));
                    break;
                default:
                    whatsString.Append(Localization.GetText(("#GameIcon" + actEntity.Name + "Info")));
                    break;
            }
        }

        private void CheckSingleActionWhereWithEntityPlacer<T>(T actEntity, StringBuilder whatsString) where T : ActionEntityWhereWith
        {
            switch (actEntity.GetType().Name)
            {
                case "ActionEntityWhereWithDino":
                    whatsString.Append(Localization.GetText(("#" + actEntity.Name)));
                    break;
                default:
                    whatsString.Append(Localization.GetText(("#GameIcon" + actEntity.Name + "Info")));
                    break;
            }
        }

        private void CheckSingleActionWhereFromEntityPlacer<T>(T actEntity, StringBuilder whatsString) where T : ActionEntityWhereFrom
        {
            switch (actEntity.GetType().Name)
            {
                case "ActionEntityWhereFromObritra":
                    whatsString.Append(Localization.GetText((actEntity.Name)));
                    break;
                case "ActionEntityWhereFromDino":
                    whatsString.Append(Localization.GetText(("#" + actEntity.Name)));
                    break;
                default:
                    whatsString.Append(Localization.GetText(("#GameIcon" + actEntity.Name + "Info")));
                    break;
            }
        }
        /// <summary>
        /// Appends the localized names from the Whats, Froms and Withs arrays to their own
        /// builders, separated by commas. Fields are found on typeof(T), so callers cast to the
        /// concrete action type first. Null arrays add nothing.
        /// </summary>
        private void CheckActionSinglePlacer<T>(T act, StringBuilder whatsString, StringBuilder fromsString, StringBuilder withsString) where T : Action
        {
            var fields = typeof(T).GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).ToList();

            var whatFields = fields.Where((q) => q.Name == "Whats").ToList();
            var fromFields = fields.Where((q) => q.Name == "Froms").ToList();
            var withFields = fields.Where((q) => q.Name == "Withs").ToList();

            if (whatFields.Any())
            {
                var temp = whatFields.First().GetValue(act) as ActionEntityWhat[];
                if (temp != null)
                    for (int i = 0; i < temp.Length; i++)
                    {
                        if (i > 0)
                            whatsString.Append(", ");
                        CheckSingleActionWhatEntityPlacer(temp[i], whatsString);
                    }
            }


            if (fromFields.Any())
            {
                var temp = fromFields.First().GetValue(act) as ActionEntityWhereFrom[];
                if (temp != null)
                    for (int i = 0; i < temp.Length; i++)
                    {
                        if (i > 0)
                            fromsString.Append(", ");
                        CheckSingleActionWhereFromEntityPlacer(temp[i], fromsString);
                    }
            }


            if (withFields.Any())
            {
                var temp = withFields.First().GetValue(act) as ActionEntityWhereWith[];
                if (temp != null)
                    for (int i = 0; i < temp.Length; i++)
                    {
                        if (i > 0)
                            withsString.Append(", ");
                        CheckSingleActionWhereWithEntityPlacer(temp[i], withsString);
                    }
            }
        }

        /// <summary>
        /// Dispatches on the runtime type name so that the generic placer sees the concrete type.
        /// Time, ButtonAction and any other kind append nothing.
        /// </summary>
        public void CheckSinglePlacer(Action action, StringBuilder whatsString, StringBuilder fromsString, StringBuilder withsString)
        {
            switch (action.GetType().Name)
            {
                case "Get":
                    CheckActionSinglePlacer(action as Get, whatsString, fromsString, withsString);
                    break;
                case "Use":
                    CheckActionSinglePlacer(action as Use, whatsString, fromsString, withsString);
                    break;
                case "Destruction":
                    CheckActionSinglePlacer(action as Destruction, whatsString, fromsString, withsString);
                    break;
                case "Accustom":
                    CheckActionSinglePlacer(action as Accustom, whatsString, fromsString, withsString);
                    break;
                case "Spend":
                    CheckActionSinglePlacer(action as Spend, whatsString, fromsString, withsString);
                    break;
                case "Resurrect":
                    CheckActionSinglePlacer(action as Resurrect, whatsString, fromsString, withsString);
                    break;
                case "CallPet":
                    CheckActionSinglePlacer(action as CallPet, whatsString, fromsString, withsString);
                    break;
                case "Implement":
                    CheckActionSinglePlacer(action as Implement, whatsString, fromsString, withsString);
                    break;
            }
        }

        /// <summary>
        /// If a same-named entry is already in Completed, that stored instance is kept and reported
        /// to analytics, and the newly completed one is not added, so Completed holds one entry per
        /// name. The entry at index i is then removed from Started, the event fires, and both quest
        /// lists refresh.
        /// </summary>
        private void CompleteObritra(int i)
        {
            var completed = ParseObjects.instance.CurrentUserObritras.Started[SaveController.CurrentSlot][i];

            var obritraFind =
                ParseObjects.instance.CurrentUserObritras.Completed[SaveController.CurrentSlot].ToList().Find(x => x.Name == completed.Name);
            if (obritraFind != null)
            {
                completed = obritraFind;
            }else
                ParseObjects.instance.CurrentUserObritras.Completed[SaveController.CurrentSlot].Add(completed);

            Analytics.QuestComplete(completed.Name);
            // These tutorial steps advance only while the matching tutorial step is still in
            // progress.
            if (completed.Name == "quest_001" && MyPlayer.instance.tutorial.AppleQuestTutorialStep == AppleQuestTutorialStep.Progress)
            {
                SceneTutorial.instance.tutorialController.NextStepQuest();
            }

            if (completed.Name == "quest_002" && MyPlayer.instance.tutorial.EnergyQuestTutorialStep == EnergyQuestTutorialStep.Progress)
            {
                SceneTutorial.instance.tutorialController.NextStepEnergy();
            }
            
            ParseObjects.instance.CurrentUserObritras.Started[SaveController.CurrentSlot].RemoveAt(i);
            WorldEvents.EventCompleteQuest();
            Panel.UpdateQuestScroll();
            Panel.MenuQuestContainer.UpdateQuestScroll();
        }

        #endregion


        #region Timer

        /// <summary>
        /// False for entries with no timer or a zero duration. Otherwise the TimerChecker result is
        /// returned, and an ArgumentOutOfRangeException is thrown when it is null.
        /// </summary>
        private bool CheckFailTimer(Obritra obritra)
        {
            if ((obritra.Properties == null)
                || (obritra.Properties.Timer == null)
                || Math.Abs(obritra.Properties.Timer.Timer) < float.Epsilon) return false;
            var isTimerZero = _timerChecker.CheckTimer(obritra.Properties.Timer.TimerGuid, obritra.Properties.Timer.Timer) ?? throw new ArgumentOutOfRangeException(); 
            return isTimerZero;
        }

        /// <summary>
        /// Adds one leading zero for values below 10, giving two digits for values under 100.
        /// </summary>
        private void TimerAddZero(int i, ref StringBuilder sB)
        {
            if (i < 10)
                sB.Append('0');
        }

        public string ParseTimer(Obritra obritra)
        {
            float timeRes;
            return ParseTimer(obritra, out timeRes);
        }

        /// <summary>
        /// Shows the two largest units of the remaining time: DDD:HH when there are days, HH:MM
        /// when there are hours, otherwise MM:SS. Examples: 5 days 3 hours gives 005:03, 2 hours 5
        /// minutes gives 02:05, and 4 minutes 9 seconds gives 04:09. With no timer it returns an
        /// empty string and a time of 0.
        /// </summary>
        public string ParseTimer(Obritra obritra, out float timeRes)
        {
            if (obritra.Properties.Timer == null)
            {
                timeRes = 0;
                return string.Empty;
            }
            timeRes = _timerChecker.LeftTime(obritra.Properties.Timer.TimerGuid, obritra.Properties.Timer.Timer);
            var time = TimeSpan.FromSeconds(timeRes);
            StringBuilder sB = new StringBuilder();
            if (time.Days > 0)
            {
                // Padding by days / 10 and then by days gives days three digits: 5 becomes 005 and
                // 12 becomes 012.
                TimerAddZero(time.Days / 10, ref sB);
                TimerAddZero(time.Days, ref sB);
                sB.Append(time.Days);
                sB.Append(":");
            }

            if (time.Days > 0 || time.Hours > 0)
            {
                TimerAddZero(time.Hours, ref sB);
                sB.Append(time.Hours);
                if (time.Days <= 0) sB.Append(":");
            }
            if (time.Days <= 0)
            {
                TimerAddZero(time.Minutes, ref sB);
                sB.Append(time.Minutes);
                if (time.Hours <= 0) sB.Append(":");
            }

            if (time.Days <= 0 && time.Hours <= 0)
            {
                TimerAddZero(time.Seconds, ref sB);
                sB.Append(time.Seconds);
            }

            return sB.ToString();
        }

        /// <summary>
        /// Walks the started list backwards because FailObritra removes by index.
        /// </summary>
        private void CheckTimer()
        {
            for (int i = ParseObjects.instance.CurrentUserObritras.Started[SaveController.CurrentSlot].Count - 1; i > (-1); --i)
            {
                if (CheckFailTimer(ParseObjects.instance.CurrentUserObritras.Started[SaveController.CurrentSlot][i]))
                {
                    // An expired timer that has a Cost is left in Started, where AddTime can pay
                    // to restart it.
                    if (!ParseObjects.instance.CurrentUserObritras.Started[SaveController.CurrentSlot][i].Properties.Timer.Cost.HasValue)
                    {
                        FailObritra(i);
                    }
                }
            }
        }

        /// <summary>
        /// Buys more time for the entry's stored instance, found in Completed or Started by name.
        /// After payment the duration is reset to Count, Cost is multiplied by Ratio, and the old
        /// timer is replaced. Because SetTimer also resets StartTime, log entries from before the
        /// purchase no longer count for this entry's accumulating actions.
        /// </summary>
        public void AddTime(Obritra obritra)
        {
            if (obritra.Properties.Timer.Cost == null) return;
            if (ParseObjects.instance.CurrentUserObritras.Completed[SaveController.CurrentSlot].ToList().Contains(obritra, new ObritraNameComparer()))
            {
                obritra = ParseObjects.instance.CurrentUserObritras.Completed[SaveController.CurrentSlot].ToList()
                    .Find(x => x.Name == obritra.Name);
            }
            else if (ParseObjects.instance.CurrentUserObritras.Started[SaveController.CurrentSlot].ToList().Contains(obritra, new ObritraNameComparer()))
            {
                obritra = ParseObjects.instance.CurrentUserObritras.Started[SaveController.CurrentSlot].ToList().Find(x => x.Name == obritra.Name);
            }

            // As in AddRepeat, currencies other than gold and crystal eggs are not charged.
            switch (obritra.Properties.Timer.Currency)
            {
                case Currency.GOLD:
                    {
                        if (Balance.golds < obritra.Properties.Timer.Cost.Value)
                        {
                            _goToShop.PanelShow(Currency.GOLD);
                            _questInfoPanel.Hide();
                            _panelQuest.Hide();
                            return;
                        }
                        else
                            Balance.golds -= obritra.Properties.Timer.Cost.Value;
                    }
                    break;
                case Currency.CRYSTAL_EGG:
                {
                    if (Balance.crystalEgg < obritra.Properties.Timer.Cost.Value)
                    {
                        _goToShop.PanelShow(Currency.CRYSTAL_EGG);
                        _questInfoPanel.Hide();
                        _panelQuest.Hide();
                        return;
                    }
                    Balance.crystalEgg -= obritra.Properties.Timer.Cost.Value;
                }
                    break;
            }

            obritra.Properties.Timer.Timer = obritra.Properties.Timer.Count;
            obritra.Properties.Timer.Cost = obritra.Properties.Timer.Cost * obritra.Properties.Timer.Ratio;
            
            _timerChecker.RemoveTimer(obritra.Properties.Timer.TimerGuid);
            SetTimer(obritra);

        }

        #endregion

        #region Check

        /// <summary>
        /// Walks backwards because CompleteObritra removes by index. A quest that is still
        /// incomplete is written back so its updated Check flags are kept.
        /// </summary>
        private void CheckCompletes()
        {
            for (int i = ParseObjects.instance.CurrentUserObritras.Started[SaveController.CurrentSlot].Count - 1; i > (-1); --i)
            {
                var obritra = ParseObjects.instance.CurrentUserObritras.Started[SaveController.CurrentSlot][i];
                var isComplete = CheckObritraComplete(_atomicChecker.Log.AtomicActionsSlot[SaveController.CurrentSlot], ref obritra);
                var started = ParseObjects.instance.CurrentUserObritras.Started[SaveController.CurrentSlot];
                // Checking a Time action can call FailObritra, which removes the entry and runs
                // CheckStarts, so Started may have shrunk or shifted. The step is skipped when
                // index i no longer holds this same object.
                if (i >= started.Count || !ReferenceEquals(started[i], obritra)) continue;
                if (isComplete)
                {
                    CompleteObritra(i);
                }
                else
                {
                    ParseObjects.instance.CurrentUserObritras.Started[SaveController.CurrentSlot][i] = obritra;
                }
            }
        }

        /// <summary>
        /// Does nothing until the slot's start timer is initialised. It then schedules two one-shot
        /// passes: starts on the first two-frame sample and completes on the first four-frame
        /// sample, so newly started entries are in Started before completion is checked. The
        /// pending pair is cleared once completes have run.
        /// </summary>
        public void CheckObritras()
        {
            if (!_timerChecker.CheckInitStartTimer(SaveController.CurrentSlot)) return;
            Observable
                .EveryUpdate()
                .SampleFrame(2, FrameCountType.Update)
                .First()
                .Subscribe(x =>
                {
                    CheckStarts();
                })
                .AddTo(delayTimers);

            Observable
                .EveryUpdate()
                .SampleFrame(4, FrameCountType.Update)
                .First()
                .Subscribe(x =>
                {
                    CheckCompletes();
                    delayTimers.Clear();
                })
                .AddTo(delayTimers);
        }


        /// <summary>
        /// Holds the two pending one-shot passes. It is cleared after CheckCompletes and on scene
        /// unload.
        /// </summary>
        private CompositeDisposable delayTimers = new CompositeDisposable();

        /// <summary>
        /// Same evaluation as the start check, but against Completes; Check flags are written on
        /// the started instance passed by ref.
        /// </summary>
        public bool CheckObritraComplete(List<AtomicAction> list, ref Obritra obritra)
        {
            return CheckAllConditions(list, ref obritra.Completes, ref obritra);
        }

        #endregion


        #region Checker Actions By Field

        /// <summary>
        /// Matches a configuration action type, by name, to the atomic class it counts. Time and
        /// any unlisted name return false, so no log entry is ever gathered for them.
        /// </summary>
        public bool CheckActionType(AtomicAction action, Type t)
        {
            
            Type actiontype = t;
            switch (actiontype.Name)
            {
                case "Get":
                    if (action is AtomicGet)
                        return true;
                    break;
                case "Use":
                    if (action is AtomicUse)
                        return true;
                    break;
                case "Destruction":
                    if (action is AtomicDestruction)
                        return true;
                    break;
                case "Accustom":
                    if (action is AtomicAccustom)
                        return true;
                    break;
                case "Spend":
                    if (action is AtomicSpend)
                        return true;
                    break;
                case "Implement":
                    if (action is AtomicImplement)
                        return true;
                    break;
                case "Resurrect":
                    if (action is AtomicResurrect)
                        return true;
                    break;
                case "CallPet":
                    if (action is AtomicCallPet)
                        return true;
                    break;
                case "ButtonAction":
                    if (action is AtomicButton)
                        return true;
                    break;
            }

            return false;
        }

        /// <summary>
        /// Only Get, Spend and Use atomics carry a From here; a null From fails the is test.
        /// </summary>
        public bool CheckWhereFromActionEntityType<T>(AtomicAction action) where T : ActionEntityWhereFrom
        {
            AtomicGet get;
            if (AtomicActionCastHelper.Cast(action, out get))
            {
                if (get.From is T)
                    return true;
            }

            AtomicSpend spend;
            if (AtomicActionCastHelper.Cast(action, out spend))
            {
                if (spend.From is T)
                    return true;
            }

            AtomicUse use;
            if (AtomicActionCastHelper.Cast(action, out use))
            {
                if (use.From is T)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Only Get, Destruction and Implement atomics carry a With here.
        /// </summary>
        public bool CheckWhereWithActionEntityType<T>(AtomicAction action) where T : ActionEntityWhereWith
        {
            AtomicGet get;
            if (AtomicActionCastHelper.Cast(action, out get))
            {
                if (get.With is T)
                    return true;
            }

            AtomicDestruction destruction;
            if (AtomicActionCastHelper.Cast(action, out destruction))
            {
                if (destruction.With is T)
                    return true;
            }

            AtomicImplement implement;
            if (AtomicActionCastHelper.Cast(action, out implement))
            {
                if (implement.With is T)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// True when the With of a Get, Destruction or Implement atomic is a currency with the
        /// requested Subtype.
        /// </summary>
        public bool CheckWhereWithCurrencyCategory(AtomicAction action, ActionEntityWhereWithCurrency currency)
        {
            AtomicGet get;
            if (AtomicActionCastHelper.Cast(action, out get))
            {
                ActionEntityWhereWithCurrency currGet;
                if (ActionEntityWhatCastHelper.Cast(get.With, out currGet))
                {
                    if (currGet.Subtype == currency.Subtype)
                        return true;
                }
            }

            AtomicDestruction destruction;
            if (AtomicActionCastHelper.Cast(action, out destruction))
            {
                ActionEntityWhereWithCurrency currDestruction;
                if (ActionEntityWhatCastHelper.Cast(destruction.With, out currDestruction))
                {
                    if (currDestruction.Subtype == currency.Subtype)
                        return true;
                }
            }

            AtomicImplement implement;
            if (AtomicActionCastHelper.Cast(action, out implement))
            {
                ActionEntityWhereWithCurrency currImplement;
                if (ActionEntityWhatCastHelper.Cast(implement.With, out currImplement))
                {
                    if (currImplement.Subtype == currency.Subtype)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A null With on the atomic never matches.
        /// </summary>
        public bool CheckWhereWithName(AtomicAction action, ActionEntityWhereWith with)
        {
            AtomicGet get;
            if (AtomicActionCastHelper.Cast(action, out get))
            {
                if (get.With != null && get.With.Name == with.Name)
                    return true;
            }

            AtomicDestruction destruction;
            if (AtomicActionCastHelper.Cast(action, out destruction))
            {
                if (destruction.With != null && destruction.With.Name == with.Name)
                    return true;
            }

            AtomicImplement implement;
            if (AtomicActionCastHelper.Cast(action, out implement))
            {
                if (implement.With != null && implement.With.Name == with.Name)
                    return true;
            }

            return false;
        }


        /// <summary>
        /// A null rectangle means anywhere. Bounds are strict, so points on an edge are outside:
        /// with AX 0 and BX 10, x = 10 fails. The Y bounds are compared with the z coordinate.
        /// </summary>
        public bool CheckCoordinates(RectCoords _coords, float x, float z)
        {
            return ((_coords == null)
                    || (x < _coords.BX && x > _coords.AX && z < _coords.BY && z > _coords.AY));
        }

        /// <summary>
        /// Compares From names on Get, Spend and Use atomics; any other kind returns false.
        /// </summary>
        public bool CheckWhereFromName(AtomicAction action, ActionEntityWhereFrom from)
        {
            AtomicGet get;
            if (AtomicActionCastHelper.Cast(action, out get))
            {
                if (get.From.Name == from.Name)    
                    return true;
            }

            AtomicSpend spend;
            if (AtomicActionCastHelper.Cast(action, out spend))
            {
                if (spend.From.Name == from.Name)
                    return true;
            }

            AtomicUse use;
            if (AtomicActionCastHelper.Cast(action, out use))
            {
                if (use.From.Name == from.Name)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Reads a field named From from the atomic's runtime type. It matches when both From
        /// entities have the same runtime type name. No such field or a null value gives false.
        /// </summary>
        public bool CheckWhereFromType(AtomicAction action, ActionEntityWhereFrom from)
        {
            var whatFields =
                action.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance)
                    .AsEnumerable().Where((q) => q.Name == "From").ToList();
            if (whatFields.Any())
            {
                var whatEntity = whatFields.First().GetValue(action) as ActionEntityWhereFrom;
                if (whatEntity == null) return false;
                if (whatEntity.GetType().Name == from.GetType().Name)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Compares currency Subtype on the What of Get, Destruction, Drop, Spend and Use atomics;
        /// other kinds return false.
        /// </summary>
        public bool CheckWhatCurrencyCategory(AtomicAction action, ActionEntityWhatCurrency currency)
        {
            AtomicGet get;
            if (AtomicActionCastHelper.Cast(action, out get))
            {
                ActionEntityWhatCurrency currGet;
                if (ActionEntityWhatCastHelper.Cast(get.What, out currGet))
                {
                    if (currGet.Subtype == currency.Subtype)
                        return true;
                }
            }

            AtomicDestruction destruction;
            if (AtomicActionCastHelper.Cast(action, out destruction))
            {
                ActionEntityWhatCurrency currDestruction;
                if (ActionEntityWhatCastHelper.Cast(destruction.What, out currDestruction))
                {
                    if (currDestruction.Subtype == currency.Subtype)
                        return true;
                }
            }

            AtomicDrop drop;
            if (AtomicActionCastHelper.Cast(action, out drop))
            {
                ActionEntityWhatCurrency currDrop;
                if (ActionEntityWhatCastHelper.Cast(drop.What, out currDrop))
                {
                    if (currDrop.Subtype == currency.Subtype)
                        return true;
                }
            }

            AtomicSpend spend;
            if (AtomicActionCastHelper.Cast(action, out spend))
            {
                ActionEntityWhatCurrency currSpend;
                if (ActionEntityWhatCastHelper.Cast(spend.What, out currSpend))
                {
                    if (currSpend.Subtype == currency.Subtype)
                        return true;
                }
            }

            AtomicUse use;
            if (AtomicActionCastHelper.Cast(action, out use))
            {
                ActionEntityWhatCurrency currUse;
                if (ActionEntityWhatCastHelper.Cast(use.What, out currUse))
                {
                    if (currUse.Subtype == currency.Subtype)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Compares item Subtype on the What of Get, Destruction, Drop, Spend and Use atomics;
        /// other kinds return false.
        /// </summary>
        public bool CheckWhatItemCategory(AtomicAction action, ActionEntityWhatItem item)
        {
            AtomicGet get;
            if (AtomicActionCastHelper.Cast(action, out get))
            {
                ActionEntityWhatItem itemGet;
                if (ActionEntityWhatCastHelper.Cast(get.What, out itemGet))
                {
                    if (itemGet.Subtype == item.Subtype)
                        return true;
                }
            }

            AtomicDestruction destruction;
            if (AtomicActionCastHelper.Cast(action, out destruction))
            {
                ActionEntityWhatItem itemDestruction;
                if (ActionEntityWhatCastHelper.Cast(destruction.What, out itemDestruction))
                {
                    if (itemDestruction.Subtype == item.Subtype)
                        return true;
                }
            }

            AtomicDrop drop;
            if (AtomicActionCastHelper.Cast(action, out drop))
            {
                ActionEntityWhatItem itemDrop;
                if (ActionEntityWhatCastHelper.Cast(drop.What, out itemDrop))
                {
                    if (itemDrop.Subtype == item.Subtype)
                        return true;
                }
            }

            AtomicSpend spend;
            if (AtomicActionCastHelper.Cast(action, out spend))
            {
                ActionEntityWhatItem itemSpend;
                if (ActionEntityWhatCastHelper.Cast(spend.What, out itemSpend))
                {
                    if (itemSpend.Subtype == item.Subtype)
                        return true;
                }
            }

            AtomicUse use;
            if (AtomicActionCastHelper.Cast(action, out use))
            {
                ActionEntityWhatItem itemUse;
                if (ActionEntityWhatCastHelper.Cast(use.What, out itemUse))
                {
                    if (itemUse.Subtype == item.Subtype)
                        return true;
                }
            }

            return false;
        }

        #endregion

        #region Buttons

       
        /// <summary>
        /// Gathers the items, money and pets of every aftermath into one reward panel and marks the
        /// quest claimed. It logs an Implement atomic whose What is this entry with Amount 1, so
        /// other entries can require claiming it. It then decides whether to rerun. A null Repeats
        /// count restarts the stored completed instance every time; a positive count is lowered by
        /// one and restarts it only while still above zero. Example: 2 becomes 1 and the entry
        /// restarts, while 1 becomes 0 and it stays completed.
        /// </summary>
        public void ClaimReward(Obritra obritra)
        {
            List<ShopTemplateActionsItems> items = new List<ShopTemplateActionsItems>();
            List<ShopTemplateActionsMoney> moneys = new List<ShopTemplateActionsMoney>();
            List<ShopTemplateActionsPet> pets = new List<ShopTemplateActionsPet>();

            foreach (var af in obritra.Aftermaths)
            {
                items.AddRange(af.Items);
            }

            foreach (var af in obritra.Aftermaths)
            {
                moneys.AddRange(af.Money);
            }

            foreach (var af in obritra.Aftermaths)
            {
                pets.AddRange(af.Pet);
            }

            obritra.Quest.Claimed = true;

            _rewardPanel.Show(items.ToArray(), moneys.ToArray(), pets.ToArray(), Currency.GOLD, new ActionEntityWhereFromObritra() {Name = obritra.Name});
            WorldEvents.EventClaimQuest();
            // Stamped with network time and the player's current position, so the time and
            // rectangle filters in FillAtomicActionList apply to it like to any other logged
            // action.
            AtomicActionChecker.AddAction(new AtomicImplement()
            {
                Time = MyNetworkTime.Instance.GetTimeUTC(),
                Position = new Coordinate()
                {
                    X = SceneIsland.instance.player.position.x,
                    Z = SceneIsland.instance.player.position.z
                },
                What = new ActionEntityWhatObritra()
                {
                    Amount = 1,
                    Name = obritra.Name
                }
            });

            if ((obritra.Properties != null) && (obritra.Properties.Repeats != null))
            {
                if (!obritra.Properties.Repeats.Repeats.HasValue)
                {
                    var questFind = ParseObjects.instance.CurrentUserObritras.Completed[SaveController.CurrentSlot].ToList()
                        .Find(x => x.Name == obritra.Name);
                    if (questFind != null)
                    {
                        ParseObjects.instance.CurrentUserObritras.Completed[SaveController.CurrentSlot].Remove(questFind);
                        // StartObritra rerolls the weighted picks and amounts, clears Check flags,
                        // and creates new timers for the restarted instance.
                        StartObritra(questFind);
                    }
                }else if (obritra.Properties.Repeats.Repeats > 0)
                {
                    if (obritra.Properties.Repeats.Repeats > 0)
                        obritra.Properties.Repeats.Repeats -= 1;
                    if (obritra.Properties.Repeats.Repeats > 0)
                    {
                        var questFind = ParseObjects.instance.CurrentUserObritras.Completed[SaveController.CurrentSlot].ToList()
                            .Find(x => x.Name == obritra.Name);
                        if (questFind != null)
                        {
                            ParseObjects.instance.CurrentUserObritras.Completed[SaveController.CurrentSlot].Remove(questFind);
                            StartObritra(questFind);
                        }
                    }
                }
            }
        }

        public void ShowSelectedQuest(Obritra obritra)
        {
            _questInfoPanel.Show(obritra);
        }

        public void SaveObritras()
        {
            // Reads CurrentUserObritras and assigns the same reference back to it.
            var parseObjects = ParseObjects.instance.CurrentUserObritras;
            ParseObjects.instance.CurrentUserObritras = parseObjects;
        }

        void OnApplicationQuit()
        {
            SaveObritras();
            _disposables.Clear();
        }

        /// <summary>
        /// Runs on scene unload. It stops the tick and any pending passes, then detaches itself so
        /// a later Start subscribes again cleanly.
        /// </summary>
        void ClearDisposables(Scene CurrentScene)
        {
            SaveObritras();
            _disposables.Clear();
            delayTimers.Clear();
            SceneManager.sceneUnloaded -= ClearDisposables;
        }

        #endregion
    }
}
