/*
 * Builds one admin quest row per Obritra for a single page of the list and ties a check-all toggle
 * to a reactive CompleteAll flag. Changing the toggle sets the Complete flag of every row made by
 * the latest UpdateQuest call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System.Linq;
using Survival.Obritra;

public class AdminQuestContainer : MonoBehaviour {

	/// <summary>
	/// Page size: page i shows list indices from i*29 to i*29+28.
	/// </summary>
	private const int QuestsPerPage = 29;

	public Toggle CheckAllToggle;
	public BoolReactiveProperty CompleteAll;
	private List<PanelAdminQuestPrefab> _questList = new List<PanelAdminQuestPrefab>();
		

	public void UpdateQuest(PanelAdminQuestPrefab QuestAdminPrefab, List<Obritra> obritras, int i){
		_questList = new List<PanelAdminQuestPrefab>();
		// Example: 70 quests, page 2 gives min(29, 70-58) = 12 rows, indices 58 to 69. A page past
		// the end gives a negative bound and no rows.
		for(int j = 0; j < Mathf.Min(QuestsPerPage, obritras.Count - i * QuestsPerPage); j++){

			var prefab = Instantiate(QuestAdminPrefab.gameObject).GetComponent<PanelAdminQuestPrefab>();
			prefab.transform.SetParent(transform, false);
			prefab.transform.localPosition = Vector3.zero;
			// The anchors and zero offsets stretch the row over its parent, with anchorMax copied
			// from the container.
			prefab.GetComponent<RectTransform>().anchorMin = Vector2.zero;
			prefab.GetComponent<RectTransform>().anchorMax = GetComponent<RectTransform>().anchorMax;
			prefab.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
			prefab.GetComponent<RectTransform>().offsetMax = Vector2.zero;
			prefab.GetComponent<RectTransform>().offsetMin = Vector2.zero;
			prefab.Name.Value = obritras[(i * QuestsPerPage) + j].Name;
			prefab.Obritra = obritras[(i * QuestsPerPage) + j];
			// Completion is matched by name through ObritraNameComparer, not by reference,
			// against the current save slot.
			prefab.Complete.Value = ParseObjects.instance.CurrentUserObritras.Completed[SaveController.CurrentSlot].ToList().Contains(obritras[(i * QuestsPerPage) + j], new ObritraNameComparer());
			_questList.Add(prefab);
		}
	}

	void Awake () {
		CompleteAll = new BoolReactiveProperty();
		// Two-way binding: CompleteAll drives the toggle, and the toggle writes back to
		// CompleteAll.
		CompleteAll.Subscribe(x =>{
			CheckAllToggle.isOn = x;
		});
		
		CheckAllToggle.OnValueChangedAsObservable().Subscribe(x =>{
			CompleteAll.Value = x;
			// Any toggle change overwrites Complete on every row of the current page.
			if(x)
				foreach(var q in _questList)
					q.Complete.Value = true;
			else
				foreach(var q in _questList)
					q.Complete.Value = false;
		});
	}

	void Start () {
		
	}

	void Update () {
		
	}
}
