/*
 * Binds one quest row to the save data: Name pushes its value into QuestNameText, and Complete
 * drives QuestToggle. User changes to the toggle flow back into Complete and then edit the current
 * save slot's Started and Completed lists held by ParseObjects. Name and Complete exist only after
 * Awake, and Obritra must be set before the toggle changes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Survival.Obritra;

/// <summary>
/// One row of the quest cheat list: the toggle marks its Obritra completed or not completed in
/// the current save slot.
/// </summary>
public class PanelAdminQuestPrefab : MonoBehaviour
{
    public Text QuestNameText;
    public Toggle QuestToggle;

    public StringReactiveProperty Name;
    public BoolReactiveProperty Complete;

    public Obritra Obritra;

    void Awake()
    {
        Name = new StringReactiveProperty();
        Name.SubscribeToText(this.QuestNameText);

        Complete = new BoolReactiveProperty();
        // This does not loop, because ReactiveProperty publishes only changed values and
        // Toggle.isOn raises its event only on a change. The toggle → Complete → toggle round trip
        // stops after one pass.
        Complete.Subscribe(x => this.QuestToggle.isOn = x);

        QuestToggle.OnValueChangedAsObservable().Subscribe(x =>
        {
            Complete.Value = x;

            if (x)
            {
                // Matches by name through ObritraNameComparer, so a quest already completed is
                // not added twice.
                if (!ParseObjects.instance.CurrentUserObritras.Completed[SaveController.CurrentSlot].ToList().Contains(Obritra, new ObritraNameComparer()))
                {
                    // Marks every action in both the Completes and Starts phases as checked before
                    // the quest is stored.
                    foreach (var item in Obritra.Completes)
                    {
                        foreach (var item2 in item.Actions)
                        {
                            item2.Check = true;
                        }
                    }

                    foreach (var item in Obritra.Starts)
                    {
                        foreach (var item2 in item.Actions)
                        {
                            item2.Check = true;
                        }
                    }

                    ParseObjects.instance.CurrentUserObritras.Started[SaveController.CurrentSlot].Add(Obritra);
                    ParseObjects.instance.CurrentUserObritras.Completed[SaveController.CurrentSlot].Add(Obritra);
                }
            }
            else
            {
                if (ParseObjects.instance.CurrentUserObritras.Completed[SaveController.CurrentSlot].ToList().Contains(Obritra, new ObritraNameComparer()))
                {
                    // Looks up the stored entry by Name, since it may be a different instance from
                    // Obritra, and removes that instance. The Started entry and the action Check
                    // flags stay as they are.
                    var f = ParseObjects.instance.CurrentUserObritras.Completed[SaveController.CurrentSlot].ToList().Find(y => { return y.Name == Obritra.Name; });
                    ParseObjects.instance.CurrentUserObritras.Completed[SaveController.CurrentSlot].Remove(f);
                }
            }
        });
    }

    void Update()
    {

    }
}
