/*
 * Sizes a grid-layout content panel for a given number of items and keeps a pool of cloned
 * template cells to fill it. FillItems takes the column count from the grid's constraint, sets the
 * panel's width and height from it, then shows or hides the existing cells and clones the template
 * for any that are missing. itemCountLoad and childObject carry the pool between calls, so cells
 * are reused and hidden but never destroyed here.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface
{
    public class FillScrollBox : MonoBehaviour
    {
        public int itemCountFill = 10; // Количество доп ячеек, сделано на всякий случай. 
        public int itemCountAll = 6; // Всего элементов
        public RectTransform panelContentRectTransform;
        public RectTransform panelTemplateRectTransform;

        GridLayoutGroup _GridGroup;
        /// <summary>
        /// Grows to itemCountAll when new cells are cloned; it is not lowered when fewer items are
        /// needed.
        /// </summary>
        public int itemCountLoad; //Количество созданных(загруженных) элементов
        public List<GameObject> childObject; // Ссылки на загруженные элементы

        // заполнение инвентаря
        public void FillItems(int otherElement = 0)
        {
            if (_GridGroup == null)
            {
                _GridGroup = panelContentRectTransform.GetComponent<GridLayoutGroup>();
            }
            int CONSTRAIN_COUNT = _GridGroup.constraintCount;
            // otherElement adds extra items to the size calculation only; the number of cells
            // shown stays itemCountAll.
            int countElemet = (itemCountAll + otherElement);
            // Integer division: with 4 columns, 6 items give rowCount 1 and 8 items give 2.
            int rowCount = countElemet / CONSTRAIN_COUNT;
            // Counts one more horizontal gap than columns, so spacing also pads both outer edges.
            float w = _GridGroup.cellSize.x * CONSTRAIN_COUNT + _GridGroup.spacing.x * (CONSTRAIN_COUNT + 1);
            // Height always covers rowCount + 1 rows: 6 items in 4 columns give 2 rows of height,
            // and 8 items give 3.
            float h = _GridGroup.cellSize.y * (rowCount + 1) + _GridGroup.spacing.y * (rowCount + 1);
            panelContentRectTransform.sizeDelta = new Vector2(w, h);

            ActivateChild();
            AddNewPanelTemplate();
        }

        // Активация/деактивация лишних элементов которые уже созданы
        void ActivateChild()
        {
            // Highest valid index in childObject; both loops check it so they never index past the
            // list even if itemCountLoad disagrees with its length.
            int countAll = childObject.Count - 1; // Сколько реально загружено
            for (int i = 0; i < itemCountAll; i++)
            {
                if (countAll >= i && childObject[i] != null)
                {
                    childObject[i].SetActive(true);
                }
            }
            // Cells created for an earlier, larger count are hidden rather than removed, so they
            // can be shown again later.
            for (int i = itemCountAll; i < itemCountLoad; i++)
            {
                if (countAll >= i && childObject[i] != null)
                {
                    childObject[i].SetActive(false);
                }
            }
        }

        // Создание новых элементов ( если не хватает)
        void AddNewPanelTemplate()
        {
            if (itemCountLoad < itemCountAll)
            {
                for (int i = itemCountLoad; i < itemCountAll; i++)
                {
                    // Row and column come only into the name: with 4 columns, cell 5 is named
                    // "Item_1_1".
                    int rowNum = i / _GridGroup.constraintCount;
                    int colNum = i % _GridGroup.constraintCount;
                    var but = Instantiate(panelTemplateRectTransform.gameObject);
                    RectTransform rt = but.GetComponent<RectTransform>();
                    but.SetActive(true);
                    but.name = "Item_" + rowNum + "_" + colNum;
                    // Parenting to the content panel lets its GridLayoutGroup place the clone; the
                    // scale is reset to one after parenting.
                    rt.SetParent(panelContentRectTransform);
                    but.transform.localScale = Vector3.one;
                    childObject.Add(but);
                }
                itemCountLoad = itemCountAll;
            }
        }
    }
}
