/*
 * Orders quests for display, with null entries placed last. The tiers are applied in this order:
 * completed before uncompleted; timed quests with a cost; quests with a repeat cost; timed quests
 * without a cost; then completion percentage. Each tier that decides falls back to the name when
 * both quests share its condition. It reads the current slot's Completed collection and calls the
 * two injected checkers.
 */
using System.Collections.Generic;
using System.Linq;
using UniRx;

namespace Survival.Obritra
{
	public class QuestSorter : IComparer<Obritra>
	{
		private readonly ObritraChecker _obritraChecker;
		private readonly Timer.TimerChecker _timerChecker;
		
		public QuestSorter(ObritraChecker checker, Timer.TimerChecker timerChecker)
		{
			_obritraChecker = checker;
			_timerChecker = timerChecker;
		}
		
		/// <summary>
		/// Example: two uncompleted timed quests without a cost, with LeftTime values of 30 and 90,
		/// give -1, so the first one sorts earlier. Equal times fall back to string.Compare on
		/// Name.
		/// </summary>
		public int Compare(Obritra x, Obritra y)
		{
			if (x == null && y == null)
			{
				return 0;
			}
            
			if (x != null && y == null)
			{
				return -1;
			}
            
			if (x == null)
			{
				return 1;
			}
			
			// Membership is tested by name, and each test makes a new comparer and scans the whole
			// collection.
			var completedCollection = ParseObjects.instance.CurrentUserObritras.Completed[SaveController.CurrentSlot];
			
			// Completion is matched by name through ObritraNameComparer, not by reference.
			if (completedCollection.Contains(x, new ObritraNameComparer()) 
			    && !completedCollection.Contains(y, new ObritraNameComparer()))
			{
				return -1;
			}

			if (!completedCollection.Contains(x, new ObritraNameComparer()) 
			    && completedCollection.Contains(y, new ObritraNameComparer()))
			{
				return 1;
			}
			
			//Таймерные квесты
			
			if (x.Properties != null && x.Properties.Timer != null && x.Properties.Timer.Cost != null)
			{
				if (y.Properties == null || y.Properties.Timer == null || y.Properties.Timer.Cost == null)
					return -1;
			}
			
			if ((x.Properties == null || x.Properties.Timer == null || x.Properties.Timer.Cost == null)
			    && y.Properties != null 
			    && y.Properties.Timer != null 
			    && y.Properties.Timer.Cost != null)
			{
				return 1;
			}
			
			// Two timed quests that both have a cost are ordered by name only; the time left is
			// not compared.
			if (x.Properties != null 
			    && x.Properties.Timer != null 
			    && x.Properties.Timer.Cost != null
			    && y.Properties != null 
			    && y.Properties.Timer != null 
			    && y.Properties.Timer.Cost != null)
			{
				return string.Compare(x.Name, y.Name);
			}
			
			//Квесты на повторение
			
			if (x.Properties != null && x.Properties.Repeats != null && x.Properties.Repeats.Cost != null)
			{
				if (y.Properties == null || y.Properties.Repeats == null || y.Properties.Repeats.Cost == null)
					return -1;
			}
			
			if ((x.Properties == null || x.Properties.Repeats == null || x.Properties.Repeats.Cost == null)
			    && y.Properties != null 
			    && y.Properties.Repeats != null 
			    && y.Properties.Repeats.Cost != null)
			{
				return 1;
			}
			
			if (x.Properties != null 
			    && x.Properties.Repeats != null 
			    && x.Properties.Repeats.Cost != null
			    && y.Properties != null 
			    && y.Properties.Repeats != null 
			    && y.Properties.Repeats.Cost != null)
			{
				return string.Compare(x.Name, y.Name);
			}
			
			//Таймерные над Не таймерными
			
			if (x.Properties != null 
			    && x.Properties.Timer != null
			    && (y.Properties == null || y.Properties.Timer == null))
			{
				return -1;
			}
			
			if ((x.Properties == null || x.Properties.Timer == null)
			    && y.Properties != null 
			    && y.Properties.Timer != null)
			{
				return 1;
			}
			
			if (x.Properties != null 
			    && x.Properties.Timer != null
			    && y.Properties != null 
			    && y.Properties.Timer != null)
			{
				var xTime = _timerChecker.LeftTime(x.Properties.Timer.TimerGuid, x.Properties.Timer.Timer);
				var yTime = _timerChecker.LeftTime(y.Properties.Timer.TimerGuid, y.Properties.Timer.Timer);

				if (xTime < yTime)
					return -1;
				
				if (xTime > yTime)
					return 1;

				return string.Compare(x.Name, y.Name);
			}
			
			// A higher completion percentage sorts first. ComputeCompletionPercentage may be
			// called up to six times for one comparison.
			if (_obritraChecker.ComputeCompletionPercentage(x) 
			    > _obritraChecker.ComputeCompletionPercentage(y))
			{
				return -1;		
			}
			
			if (_obritraChecker.ComputeCompletionPercentage(x) 
			           < _obritraChecker.ComputeCompletionPercentage(y))
			{
				return 1;       
			}
			
			// Percentages that differ by less than float.Epsilon are ordered by name. The final 0
			// is reached only when neither value is greater, smaller or within epsilon of the
			// other, as happens with NaN.
			if (System.Math.Abs(_obritraChecker.ComputeCompletionPercentage(x) 
			                    - _obritraChecker.ComputeCompletionPercentage(y)) 
			    < float.Epsilon)
			{
				return string.Compare(x.Name, y.Name);       
			}

			return 0;
		}
	}
}
