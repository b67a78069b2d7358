using UniRx;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Survival.Obritra;
using System.Linq;
using System;

public class PanelQuestAdmin : MonoBehaviour
{
    [HideInInspector]
    public IntReactiveProperty PageIndex;
    public List<GameObject> QuestPagesList;
    public PanelAdminQuestPrefab QuestAdminPrefab;
    public GameObject QuestContainerPrefab;
    public Text PageNumText;
    public ReactiveProperty<bool> StartPage;
    public ReactiveProperty<bool> EndPage;
    public Button PrevButton;
    public Button NextButton;
    public Transform PagesContainer;

    private void Awake()
    {
        PageIndex = new IntReactiveProperty();
        // This runs right away with index 0 while the list is still empty, hence the guard. It
        // hides every page and shows the chosen one. The buttons being disabled at both ends keep
        // the index in range.
        PageIndex.Subscribe(x =>
        {
            if (QuestPagesList.Count < 1)
                return;

            foreach (GameObject oldPage in QuestPagesList)
                oldPage.gameObject.SetActive(false);

            QuestPagesList[x].gameObject.SetActive(true);
            PageNumText.text = x.ToString();
        });
        StartPage = PageIndex.Select(x => x <= 0).ToReactiveProperty();
        StartPage.Subscribe(x =>
        {
            PrevButton.interactable = !x;
        });
        // Count is read on every change, so the end check follows the pages built by UpdateQuest.
        // With no pages it is -1, and index 0 does not count as the end.
        EndPage = PageIndex.Select(x => x == QuestPagesList.Count - 1).ToReactiveProperty();
        EndPage.Subscribe(x =>
        {
            NextButton.interactable = !x;
        });
    }

    public void PrevBtnClick() => PageIndex.Value--;

    public void NextBtnClick() => PageIndex.Value++;

    private void UpdateQuest()
    {
        // Only save slots 0 to 2 are handled. For any other slot, QuestPagesList is left
        // untouched.
        if (SaveController.CurrentSlot < 0 || SaveController.CurrentSlot > 2)
        {
            return;
        }

        QuestPagesList.Clear();

        foreach (var group in ParseObjects.instance.obritra.Incindents)
        {
            var serverObritras = group.Incindents.AsEnumerable();
            // These are the incidents that are neither started nor completed in the current slot.
            serverObritras = serverObritras.Where(q =>
                !ParseObjects.instance.CurrentUserObritras.Started[SaveController.CurrentSlot].ToList().Contains(q,
                    new ObritraNameComparer())
                &&
                !ParseObjects.instance.CurrentUserObritras.Completed[SaveController.CurrentSlot].ToList()
                    .Contains(q, new ObritraNameComparer())).ToList();

            // Started and completed incidents come first, followed by the untouched ones. Union
            // drops any duplicates.
            var obritrasList = group.Incindents.Where(q =>
               ParseObjects.instance.CurrentUserObritras.Started[SaveController.CurrentSlot].ToList().Contains(q,
                   new ObritraNameComparer())
               ||
               ParseObjects.instance.CurrentUserObritras.Completed[SaveController.CurrentSlot].ToList()
                   .Contains(q, new ObritraNameComparer())).ToList().Union(serverObritras).ToList();

            // One page is built per 29 entries, and at least one per group even when the group is
            // empty. For example, 29 entries give 1 page, 30 give 2, and 0 give 1. The pages of
            // all groups share one list.
            int currIndex = 0;
            do
            {
                GameObject questContainer = Instantiate(QuestContainerPrefab);
                questContainer.transform.SetParent(PagesContainer, false);

                QuestPagesList.Add(questContainer);
                questContainer.GetComponent<AdminQuestContainer>().UpdateQuest(QuestAdminPrefab, obritrasList, currIndex);

                currIndex++;
            }
            while (currIndex * 29 < obritrasList.Count);
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);

        UpdateQuest();

        // Forcing the notification shows page 0 even if PageIndex already holds 0.
        PageIndex.SetValueAndForceNotify(0);
        StartPage.SetValueAndForceNotify(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);

        // This destroys the pages built by Show, in reverse order, and then empties the list.
        for (int i = QuestPagesList.Count - 1; i > -1; i--)
        {
            Destroy(QuestPagesList[i].gameObject);
        }
        QuestPagesList.Clear();
    }
    void Start()
    {
    }

    void Update()
    {
    }
}
