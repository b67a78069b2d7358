/*
 * Builds and watches the quest list shown for the current save slot. CheckPresentedQuests joins
 * started quests with completed quests that are still unclaimed or still repeatable, then sorts
 * them with QuestSorter. QuestSorter uses the checkers that Init stores, so Init must be called
 * first. Start subscribes to additions and removals in the slot's Started, Completed and Failed
 * collections and calls the UpdateQuestScroll hook after each one. The static CheckIndicator picks
 * the marker to show for one quest, and it may set Quest.Looked as it does so.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Obritra
{
	public class QuestPresenter : MonoBehaviour
	{
		/// <summary>
		/// Start creates this only when it is null, so an instance assigned in the inspector is
		/// kept.
		/// </summary>
		public IntReactiveProperty QuestIndex;
		
		public ReactiveProperty<Survival.Obritra.Obritra> SelectedQuest;
		
		public ReactiveCollection<Survival.Obritra.Obritra> PresentedQuest;

		[HideInInspector]
		public ObritraChecker ObritraChecker;

		public Timer.TimerChecker TimerCheck;
		
		/// <summary>
		/// Both references are handed to each new QuestSorter in CheckPresentedQuests, so this must
		/// run before that method.
		/// </summary>
		public virtual void Init(ObritraChecker checker, Timer.TimerChecker timerChecker)
		{
			ObritraChecker = checker;
			TimerCheck = timerChecker;
		}
		
		/// <summary>
		/// Slots outside 0..2 leave PresentedQuest unchanged. On success PresentedQuest is replaced
		/// by a new collection rather than updated in place, so code holding the earlier collection
		/// keeps its old contents.
		/// </summary>
		protected virtual void CheckPresentedQuests()
		{
			if (SaveController.CurrentSlot < 0
			    || SaveController.CurrentSlot > 2)
				return;

			// Started quests need a Quest. Completed ones stay while unclaimed, or while they have
			// repeat data whose Repeats count is null or above zero. Union drops entries that are
			// equal by Obritra's default equality.
			PresentedQuest = ParseObjects.instance.CurrentUserObritras.Started[SaveController.CurrentSlot]
				.AsEnumerable()
				.Where(q => q != null && q.Quest != null)
				.Union(ParseObjects.instance.CurrentUserObritras.Completed[SaveController.CurrentSlot]
					.AsEnumerable()
					.Where(q => !(q.Quest == null
					              || q.Quest.Claimed)
					            || q.Properties != null
					            && q.Properties.Repeats != null
					            && (q.Properties.Repeats.Repeats == null
					                || q.Properties.Repeats.Repeats.Value > 0)))
				.ToReactiveCollection();

			// The collection is copied to a List because List.Sort sorts in place, and the sorted
			// list is then wrapped again.
			var presentedList = PresentedQuest.ToList();
			
			presentedList.Sort(new QuestSorter(ObritraChecker, TimerCheck));
			
			PresentedQuest = presentedList.ToReactiveCollection();
		}

		public void ShowSelectedQuest(Survival.Obritra.Obritra obritra)
		{
			ObritraChecker.ShowSelectedQuest(obritra);
		}
		
		/// <summary>
		/// Empty hook that subclasses override to rebuild the list UI. Start and every collection
		/// observer call it.
		/// </summary>
		public virtual void UpdateQuestScroll()
		{
			
		}

		/// <summary>
		/// Order of checks: no Quest gives None; a timer that CheckTimer rejects gives Time; a
		/// completed quest that is unclaimed or has a repeat cost is marked Looked; an unlooked
		/// quest gives Alert; a ready timer with a cost gives Question; then Complete if unclaimed,
		/// or Repeat if claimed with a repeat cost. Example: a completed, unclaimed quest with no
		/// timer is marked Looked, skips Alert and returns Complete.
		/// </summary>
		public static QuestIndicatorState CheckIndicator(Survival.Obritra.Obritra obritra, Timer.TimerChecker timerChecker)
		{
			if (obritra.Quest == null)
			{
				Debug.Log("obritra:" + obritra.Name);
				return QuestIndicatorState.None;
			}

			// The value is null when the quest has no timer data, so both timer branches below are
			// skipped for it.
			var canExecuteQuest = obritra.Properties != null && obritra.Properties.Timer != null 
				? timerChecker.CheckTimer(obritra.Properties.Timer.TimerGuid, obritra.Properties.Timer.Timer) 
				: default(bool?); 
			
			if (canExecuteQuest != null 
			    && obritra.Properties != null
			    && obritra.Properties.Timer != null
			    && !canExecuteQuest.Value)
			{
				obritra.Quest.Looked = true;
				return QuestIndicatorState.Time;
			}
			
			// Completion is matched by name through ObritraNameComparer.
			if (ParseObjects.instance.CurrentUserObritras.Completed[SaveController.CurrentSlot].Contains(obritra, new ObritraNameComparer())
			    && obritra.Quest != null)
			{
				if (!obritra.Quest.Claimed)
					obritra.Quest.Looked = true;

				if (obritra.Properties != null 
				    && obritra.Properties.Repeats != null
				    && obritra.Properties.Repeats.Cost != null)
				{
					obritra.Quest.Looked = true;
				}
			}
			
			// Quest is known to be non-null here because of the check at the top.
			if (!obritra.Quest.Looked)
				return QuestIndicatorState.Alert;

			if (canExecuteQuest != null
			    && obritra.Properties != null
			    && obritra.Properties.Timer != null
			    && canExecuteQuest.Value
			    && obritra.Properties.Timer.Cost != null)
			{
				return QuestIndicatorState.Question;
			}
			
			if (ParseObjects.instance.CurrentUserObritras.Completed[SaveController.CurrentSlot].Contains(obritra, new ObritraNameComparer())
			    && obritra.Quest != null)
			{
				if (!obritra.Quest.Claimed)
					return QuestIndicatorState.Complete;

				if (obritra.Properties != null
				    && obritra.Properties.Repeats != null
				    && obritra.Properties.Repeats.Cost != null)
				{
					return QuestIndicatorState.Repeat;
				}
			}

			return QuestIndicatorState.None;
		}
		
		/// <summary>
		/// The slot index is read once, when each subscription is made, so later slot changes are
		/// not followed. AddTo ties all six subscriptions to this component's lifetime.
		/// </summary>
		void Start () {

			SelectedQuest = new ReactiveProperty<Survival.Obritra.Obritra>();
			
			if (QuestIndex == null)
			{
				QuestIndex = new IntReactiveProperty();
			}
			
			PresentedQuest = new ReactiveCollection<Survival.Obritra.Obritra>();
			
			UpdateQuestScroll();

			ParseObjects.instance
				.CurrentUserObritras.Started[SaveController.CurrentSlot]
				.ObserveAdd().Subscribe(x =>
				{
					UpdateQuestScroll();
				}).AddTo(this);

			ParseObjects.instance
				.CurrentUserObritras.Completed[SaveController.CurrentSlot]
				.ObserveAdd().Subscribe(x =>
				{
					UpdateQuestScroll();
				}).AddTo(this);

			ParseObjects.instance
				.CurrentUserObritras.Failed[SaveController.CurrentSlot]
				.ObserveAdd().Subscribe(x =>
				{
					UpdateQuestScroll();
				}).AddTo(this);

			ParseObjects.instance
				.CurrentUserObritras.Started[SaveController.CurrentSlot]
				.ObserveRemove().Subscribe(x =>
				{
					UpdateQuestScroll();
				}).AddTo(this);

			ParseObjects.instance
				.CurrentUserObritras.Completed[SaveController.CurrentSlot]
				.ObserveRemove().Subscribe(x =>
				{
					UpdateQuestScroll();
				}).AddTo(this);

			ParseObjects.instance
				.CurrentUserObritras.Failed[SaveController.CurrentSlot]
				.ObserveRemove().Subscribe(x =>
				{
					UpdateQuestScroll();
				}).AddTo(this);
		}
	}
}
