using System;
using UnityEngine;

namespace Survival.Obritra
{
    public partial class ActionChecker : MonoBehaviour
    {
        public static ActionChecker Instance;

        /// <summary>
        /// Raises the target Amount, not CurrentAmount, so the condition becomes harder to meet.
        /// </summary>
        private void AddAmount(Action act, float amount)
        {
            act.Amount = act.Amount + amount;
        }

        /// <summary>
        /// Writes the result back into Check, which ActionSorter reads. With Amount 3 and
        /// CurrentAmount 2.5 this yields false.
        /// </summary>
        public bool CheckActionCondition(Action action)
        {
            action.Check = action.CurrentAmount >= action.Amount;
            return action.Check;
        }

        public void Init()
        {
            Instance = this;
        }

        /// <summary>
        /// Registers this checker and loads the player's atomic action log that the conditions are
        /// checked against.
        /// </summary>
        private void LoadActions()
        {
            Init();
            var actionsLog = ParseObjects.instance.ActionsLog;
        }

        // Use this for initialization
        void Start ()
        {
            LoadActions();
        }
    
        // Update is called once per frame
        void Update ()
        {
        
        }
    }
}
