/*
 * Controls the main menu: each Show works out which continue and load buttons are usable from the
 * current save slots, then returns the view to the normal-mode layout. Choosing normal or pixel
 * mode sets QualityManager.isLow. NewGame and Load set loader flags, then StartGame switches on
 * quest-tutorial mode and loads the loader scene with the island scene queued. Zenject injects the
 * timer checker and the menu quest container, which is hidden on injection, and Init registers the
 * UI-loaded listener that shows the menu again.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Survival.Timer;
using Survival.Obritra;
using Zenject;

namespace Survival.Interface.Menu
{
	public class PanelMenu :  MonoBehaviour
	{
		[SerializeField] private SaveManager _saveManager;
		
		[SerializeField] private GameObject NormalType;
		[SerializeField] private GameObject PixelType;
		[SerializeField] private GameObject SelectType;
		
		[SerializeField] private Transform LeftArrow;
		[SerializeField] private Image LeftArrowImage;
		[SerializeField] private Transform RightArrow;
		[SerializeField] private Image RightArrowImage;
		
		[SerializeField] private GameObject PixelLogo;
		[SerializeField] private GameObject NormalLogo;
		[SerializeField] private GameObject PixelOffer;
		
		public PanelNewGame panelNewGame;
		public PanelLoad panelLoad;
		
		[SerializeField] private Button btnNormalContinue;
		[SerializeField] private Text textNormalContinue;
		[SerializeField] private Button btnPixelContinue;
		[SerializeField] private Text textPixelContinue;
		public Button btnNormalLoad, btnPixelLoad, btnNormalOtherApp, btnPixelOtherApp;
		[SerializeField] private GameObject PRIVACY_POLICY;

		private TimerChecker _timerChecker;
		private MenuQuestContainer _menuQuestContainer;

		void Start()
		{
			Analytics.LaunchApp();
			Analytics.FirstLaunchBegin();
			
			// Infinite yoyo pulses on both arrows; the right one starts 0.8 seconds later so the
			// two alternate.
			LeftArrow.DOScale(new Vector3(1.2f,1.2f,1.2f), 1.5f).SetLoops(-1, LoopType.Yoyo);
			LeftArrowImage.DOFade(1f, 1.5f).SetLoops(-1, LoopType.Yoyo);
			RightArrow.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 1.5f).SetLoops(-1, LoopType.Yoyo).SetDelay(0.8f);
			RightArrowImage.DOFade(1f, 1.5f).SetLoops(-1, LoopType.Yoyo).SetDelay(0.8f);
			Show();
			ChooseNormalType();
		}
		
		public void Init()
		{
			Events.instance.AddListener<EventUILoaded>(UILoadedListener);
			ChooseNormalType();
		}

		[Inject]
		public void InitTimer(TimerChecker timerChecker, MenuQuestContainer menuQuestContainer)
		{
			this._timerChecker = timerChecker;
			this._menuQuestContainer = menuQuestContainer;
			this._menuQuestContainer.gameObject.SetActive(false);
		}
		
		void OnDestroy()
		{
			Events.instance.RemoveListener<EventUILoaded>(UILoadedListener);
		}
		
		void UILoadedListener(EventUILoaded arg)
		{
			Show();
		}
		
		public void Show()
		{
			gameObject.SetActive(true);
			// A slot of -1 means no save for that mode. Load buttons unlock only when at least one
			// slot exists and LoadGameInMenu succeeds on the current slot; each continue button
			// then follows its own mode's slot, with its text dimmed to half alpha when unusable.
			if (SaveController.CurrentNormalSlot != -1 || SaveController.CurrentPixelSlot != -1)
			{	
				if (_saveManager.LoadGameInMenu(SaveController.CurrentSlot))
				{
					btnNormalLoad.interactable = true;
					btnPixelLoad.interactable = true;
					if (SaveController.CurrentNormalSlot != -1)
					{
						btnNormalContinue.interactable = true;
						textNormalContinue.color = new Color(1f, 1f, 1f, 1f);
					}
					else
					{
						btnNormalContinue.interactable = false;
						textNormalContinue.color  = new Color(1f, 1f, 1f, 0.5f);
					}
		
					if (SaveController.CurrentPixelSlot != -1)
					{
						btnPixelContinue.interactable = true;
						textPixelContinue.color = new Color(1f, 1f, 1f, 1f);
					}
					else
					{
						btnPixelContinue.interactable = false;
						textPixelContinue.color = new Color(1f, 1f, 1f, 0.5f);
					}
				}
				else
				{
					SetNoSaveState();
				}
			}
			else
			{
				SetNoSaveState();
			}
			
			MyPlayer.instance.inMenu = true;
			// ResetType followed by ChooseNormalType leaves the normal-mode view showing, with the
			// privacy policy button hidden.
			ResetType();
			ChooseNormalType();
			UnityCallSDK.Instance.opened = false;
			Debug.Log("Show");
			// The MainPageNumber progress event is sent only on the first Show ever, since the
			// stored flag reads 0 until it is set here; MainPageTimes is sent on every Show.
			if (PlayerPrefs.GetInt("MainPageNumber") == 0) {
				PlayerPrefs.SetInt("MainPageNumber", 1);
				UnityCallSDK.U3dCallSDKGameProgress("MainPageNumber", null, null, null, null);
			}
			UnityCallSDK.U3dCallSDKGameProgress("MainPageTimes", null, null, null, null);
		}

		private void SetNoSaveState()
		{
			// Without a usable save, the load buttons stay enabled only in builds for the Google
			// market.
			btnNormalLoad.interactable = BuildSettings.Market == TargetMarket.GOOGLE;
			btnPixelLoad.interactable = BuildSettings.Market == TargetMarket.GOOGLE;
			btnNormalContinue.interactable = false;
			textNormalContinue.color  = new Color(1f, 1f, 1f, 0.5f);
			btnPixelContinue.interactable = false;
			textPixelContinue.color = new Color(1f, 1f, 1f, 0.5f);
		}

		public void Hide()
		{
			panelLoad.Hide();
			panelNewGame.Hide();

			gameObject.SetActive(false);
		}
		
		public void StartGame()
		{
			// Every game start, new or loaded, goes through here and sets quest-tutorial mode; the
			// island scene name gets QualityManager's prefix and reaches the loader scene through
			// SceneLoader.NextScene.
			MyPlayer.instance.tutorial.tutorialQuest = true;
			SceneLoader.NextScene = "Island" + QualityManager.prefixScene;
			
			UnityEngine.SceneManagement.SceneManager.LoadScene("SceneLoader");
		}

		void StartGameComplete()
		{
			MyPlayer.instance.inMenu = false;
			
			SceneController.instance.panelController.Show();
			
			SceneTutorial.instance.tutorialController.gameObject.SetActive(true);
		}
		
		public void NewGame()
		{
			SceneLoadManager.IsNewGame = true;
			StartGame();
		}
		
		public void Load(int i, ref SaveLoad data)
		{
			// Pixel mode and the slot come from the save and are set before StartGame switches
			// scenes.
			QualityManager.isLow = data.IsPixelMod;
			SaveController.CurrentSlot = i;

			StartGame();
		}
		

		public void BthRateAppClick()
		{
		}
		
		public void ResetType()
		{
			// The privacy policy button shows only for EU users; both logos and the type selector
			// are shown, and both mode views are hidden.
			PRIVACY_POLICY.SetActive(NORBENIA.GDPR.Settings.InEU);
			PixelLogo.SetActive(true);
			NormalLogo.SetActive(true);
			SelectType.SetActive(true);
			NormalType.SetActive(false);
			PixelType.SetActive(false);
		}

		public void ChooseNormalType()
		{
			QualityManager.isLow = false;
			PixelLogo.SetActive(false);
			
			SelectType.SetActive(false);
			NormalType.SetActive(true);
			PixelType.SetActive(false);

			PRIVACY_POLICY.SetActive(false);
		}

		public void ChoosePixelType()
		{
			// If pixel mode is not available, the offer panel opens instead and the current mode
			// stays unchanged.
			if (Balance.pixelMod)
			{
				QualityManager.isLow = true;
				NormalLogo.SetActive(false);
				
				SelectType.SetActive(false);
				NormalType.SetActive(false);
				PixelType.SetActive(true);
			
				PRIVACY_POLICY.SetActive(false);
			}
			else
			{
				PixelOffer.SetActive(true);
			}
		}

		public void PRIVACYPOLICYOpen()
		{
			NORBENIA.GDPR.GDPRCanvas.instance.Show(true, () => { });
		}
	}
}
