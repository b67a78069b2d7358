/*
 * Shows the ingredient list for the selected recipe, lets the player choose how many batches to
 * craft, and performs the craft. SetTemplate stores the recipe, resets the multiplier to 1 and
 * rebuilds the rows in SetChild. The multiplier buttons change multiply and refresh the rows
 * through UpdateMultiply. UpdateValue then enables the craft and multiplier buttons from
 * CheckCraft results. During the rope and bonfire tutorial steps, SetChild also shakes the icon of
 * an ingredient the player lacks, or starts an endless craft-button animation when the recipe can
 * be crafted.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Survival.Interface.Game.Tutorial;

namespace Survival.Interface.Game.Craft
{
	public class PanelCraftIngredients : MonoBehaviour 
	{
		public PanelCraft craft;
		public Text textMultiplyCount;
		public Button btnCraft;
		public Button btnMultiplyAdd;
		public Button btnMultiplyDec;
		public Button btnMultiplyMax;

		private List<PanelCraftIngredientTemplate> childObject = new List<PanelCraftIngredientTemplate>();
		const float TemplateHight = 60f;
		public RectTransform panelContentRectTransform;
		public RectTransform panelTemplateRectTransform;

		RecipeTemplate selectRecipe;
		short multiply = 1;		

		public Sprite[] CraftButtonAnimationtSprites;
		public Image CraftImage;
		
		private Animator _btnCraftAnimator;
		private Coroutine _lastRoutine;
		private bool _infinite;
				
		public void OnDisable ()
		{
			// Hides every pooled row when the panel is disabled. The rows are kept for reuse.
			for (byte i = 0; i < childObject.Count; i++) 
				GetChild (i).Hide ();		
		}
		
		public void SetTemplate (RecipeTemplate recipe)
		{
			this.selectRecipe = recipe;
			multiply = 1;

			_btnCraftAnimator = btnCraft.GetComponent<Animator>();
			
			SetChild ();			
		}	
		
		void SetChild ()
		{
			// No recipe means zero rows: every pooled row is hidden and UpdateValue still runs.
			byte count = (byte)(selectRecipe == null ? 0 : selectRecipe.ingredient.Length);
			
			// Rows are 60 high, so 3 ingredients make the content 180 high; the width is kept.
			panelContentRectTransform.sizeDelta = new Vector2 (panelContentRectTransform.sizeDelta.x, TemplateHight * count);
			
			for (byte c = 0; c < count; c++) 
			{
				GetChild (c).SetIngredient (selectRecipe.ingredient [c], multiply);
				
				// For Rope only the Leaf ingredient is checked. If the player is short of leaves,
				// the step values are reset, the icon shakes and the animation stops. If the whole
				// batch is affordable, an endless animation starts. Any other recipe stops the
				// animation.
				if (MyPlayer.instance.tutorial.RopeQuestTutorialStep == RopeQuestTutorialStep.Progress)
				{
					if (selectRecipe.recipe_name == "Rope" && selectRecipe.ingredient[c].item_name == "Leaf") 
					{
						if (MyPlayer.instance.items.GetItemCountByTemplateId (selectRecipe.ingredient [c].item_name) < selectRecipe.ingredient [c].item_count)
						{
							SceneTutorial.instance.tutorialController.ResetStepValues();
							SceneTutorial.instance.tutorialController.ShakeEffect (childObject[c].imgIcon.transform, false, true);
							StopCraftAnimation();					
						}		
						else if (MyPlayer.instance.items.CheckCraft (selectRecipe, multiply))
						{
							StartCoroutine(SceneOption.instance.panelCraft.craftIngredients.CraftAnimation(1, true));
						}
					}
					else
						SceneOption.instance.panelCraft.craftIngredients.StopCraftAnimation();
				}

				// For Firecamp each ingredient is checked in turn, so the icon of every short
				// ingredient shakes.
				if (MyPlayer.instance.tutorial.BonfireQuestTutorialStep == BonfireQuestTutorialStep.BonfireMenu)
				{
					if (selectRecipe.recipe_name == "Firecamp") 
					{
						if (MyPlayer.instance.items.GetItemCountByTemplateId (selectRecipe.ingredient [c].item_name) < selectRecipe.ingredient [c].item_count)
						{
							SceneTutorial.instance.tutorialController.RemoveGlowEffect();
							SceneTutorial.instance.tutorialController.ShakeEffect (childObject[c].imgIcon.transform, false, true);
							StopCraftAnimation();					
						}		
						else if (MyPlayer.instance.items.CheckCraft (selectRecipe, multiply))
						{
							StartCoroutine(SceneOption.instance.panelCraft.craftIngredients.CraftAnimation(1, true));
						}
					}

					else
						SceneOption.instance.panelCraft.craftIngredients.StopCraftAnimation();
				}
			}
			
			
			for (byte c = count; c < childObject.Count; c++) 
				GetChild (c).Hide ();
			
			UpdateValue ();
		}

		public void UpdateMultiply ()
		{
			byte count = (byte)(selectRecipe == null ? 0 : selectRecipe.ingredient.Length);

			// c holds the row count and i the row index. Rows are refreshed in place with the new
			// multiplier, without the tutorial checks that SetChild runs.
			for (byte c = count, i = 0; i < c; i++) {
				PanelCraftIngredientTemplate child = GetChild (i);

				child.SetIngredient (selectRecipe.ingredient [i], multiply);
			}
			UpdateValue ();
		}

		void UpdateValue ()
		{
			// Craft is enabled only if the current batch is affordable. Add and max need one more
			// batch to be affordable: with materials for exactly 2 batches at multiply 2, both
			// turn off.
			bool enoghtCraft = MyPlayer.instance.items.CheckCraft (selectRecipe, multiply);
			bool findAdd = MyPlayer.instance.items.CheckCraft (selectRecipe, multiply + 1);			
			// Shows the total product, e.g. 2 per craft at multiply 3 shows "6".
			textMultiplyCount.text = selectRecipe == null ? "0" : (selectRecipe.product_item_count * multiply).ToString ();
			btnCraft.interactable = enoghtCraft;
			btnMultiplyDec.interactable = multiply > 1;
			btnMultiplyAdd.interactable = findAdd;
			btnMultiplyMax.interactable = findAdd;
		}

		PanelCraftIngredientTemplate GetChild (byte i)
		{
			while (i >= childObject.Count) {
				GameObject obj = Instantiate (panelTemplateRectTransform.gameObject);
				RectTransform objTr = obj.GetComponent<RectTransform>();
				obj.SetActive(true);
				obj.name = "Item_" + i;
				objTr.SetParent(panelContentRectTransform);
				obj.transform.localScale = Vector3.one;
				PanelCraftIngredientTemplate child = obj.GetComponent<PanelCraftIngredientTemplate>();
				childObject.Add(child);
			}			

			return childObject[i];
		}
		
		public void BtnMultiplyAdd ()
		{
			// There is no upper bound here. UpdateValue disables this button once multiply + 1 is
			// unaffordable.
			multiply++;
			UpdateMultiply ();
		}
		
		public void BtnMultiplyDec ()
		{
			if (multiply > 1) multiply--;
			UpdateMultiply ();
		}
		
		public void BtnMultiplyMax ()
		{
			// Counts up until CheckCraft fails. With materials for 3 batches it tests 1, 2 and 3,
			// stops at 4, and the step below settles on 3.
			multiply = 1;

			while (MyPlayer.instance.items.CheckCraft(selectRecipe, multiply))
			{
				multiply++;
			}

			// If not even one batch is affordable the loop never runs and multiply stays 1.
			if (multiply > 1) multiply--;

			UpdateMultiply ();
		}

		public void BtnCraft ()
		{
			// Crafting in or on water is refused with a message, except during the CraftAxe
			// tutorial step.
			if (UserControlPerson.instance.m_Character.inWater || UserControlPerson.instance.m_Character.onWater)
			{
				if (MyPlayer.instance.tutorial.TutorialStep != TutorialSteps.CraftAxe)
				{
					WorldEvents.SystemMsg(Localization.GetText("#CannotDoItHere"));
					return;
				}
			}

			PlayerSound.CraftItem ();

			// Stops any earlier stored animation, then starts a 4-pass run and keeps its handle so
			// a later stop can cancel it.
			StopCraftAnimation();
			_lastRoutine = StartCoroutine(CraftAnimation(4));
			
			MyPlayer.instance.CraftItem (selectRecipe, multiply);
			craft.UpdatePage ();
		}

		public IEnumerator CraftAnimation(int iterations, bool inf = false)
		{
			int animationCount = iterations;

			_infinite = inf;

			// A finite run makes `iterations` passes. An endless run keeps going until _infinite
			// is cleared.
			while (animationCount > 0 || _infinite)
			{
				for (int i = 0; i < CraftButtonAnimationtSprites.Length; i++)
				{
					CraftImage.sprite = CraftButtonAnimationtSprites[i];
					// Real-time waits ignore Time.timeScale. Each pass takes the sprite count
					// times 0.02 s, so 10 sprites take 0.2 s per pass.
					yield return new WaitForSecondsRealtime(0.02f);
				}
				
				animationCount--;
			}

			// A run that ends normally resets the button to the first sprite.
			CraftImage.sprite = CraftButtonAnimationtSprites[0];
		}

		public void StopCraftAnimation()
		{
			// Clearing _infinite makes any endless run, including one started from SetChild, end
			// after its current pass. StopCoroutine halts only the routine stored by BtnCraft, and
			// it does so at once.
			_infinite = false;

			if (_lastRoutine != null)
			{
				StopCoroutine(_lastRoutine);
			}
		}
	}
}
