/*
 * Drives one quest-condition row in the UI by binding reactive properties set from outside to the
 * icon, the text, the count and the cost views. Awake wires every binding. It creates CheckState
 * and Cost itself, but it dereferences ImagePath, MainText, ConditionCount and Currency, so those
 * must already exist. Start then adds the box to the scroll's ConditionBoxesList. Condition text
 * comes from the localization table, and any placeholders in it are filled with strings built for
 * the box's Action by the quest panel's checker. CheckState picks which of the check mark and the
 * skip/cost button is shown, and in the Cost state a click hands the Action to the quest panel to
 * skip.
 */
namespace Survival.Obritra
{
    using System.Xml.Serialization;
    using UniRx;
    using UniRx.Triggers;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;
    using System.Text;
    using System.Text.RegularExpressions;

    public class ConditionBox : MonoBehaviour
 	{
        public QuestConditionsScroll Scroll;

        /// <summary>
        /// Placeholder tokens looked for in the localized condition text; each one is replaced with
        /// the matching builder filled by CheckSinglePlacer.
        /// </summary>
        const string WHAT_PLACER = "&what&";
        const string FROM_PLACER = "&from&";
        const string WITH_PLACER = "&wherewith&";

        [HideInInspector]
        public StringReactiveProperty ImagePath;
        [HideInInspector]
        public ReactiveProperty<CheckConditionVisualState> CheckState;
        [HideInInspector]
        public StringReactiveProperty MainText;
        [HideInInspector]
        public StringReactiveProperty ConditionCount;
        [HideInInspector]
        public IntReactiveProperty Cost;
        [HideInInspector]
        public ReactiveProperty<Currency> Currency;

        public Image ConditionImage;
        public Text ConditionCountText;
        public Text ConditionText;

        public Text CheckCostText;
        public Image CurrencyImage;

        public ObservablePointerClickTrigger SkipButton;
        public Image CheckImage;

        /// <summary>
        /// Action behind this row; it feeds CheckSinglePlacer and is passed by reference to
        /// SkipAction, which can therefore replace this field.
        /// </summary>
        public Action Action;
        public int Index;

        /// <summary>
        /// Holds the one live click subscription of SkipButton; assigning a new Disposable disposes
        /// the one it replaces.
        /// </summary>
        private SerialDisposable skipClickSubscription = new SerialDisposable();

        private void SetSprite(string path)
        {
            // Values are relative to the icon folder: a value of "wood" loads "icon/wood".
            ConditionImage.sprite = MyLoad.sprite("icon/" + path, false);
        }

        private void CheckPlacers(string x)
        {
            // x is a localization key, not the text to display.
            string t = Localization.GetText(x);

            // Если есть макросы
            if(t.Contains(WHAT_PLACER) || t.Contains(FROM_PLACER) || t.Contains(WITH_PLACER))
            {
                // заполняем СБ

                StringBuilder sb1 = new StringBuilder();
                StringBuilder sb2 = new StringBuilder();
                StringBuilder sb3 = new StringBuilder();

                // The three builders receive the what, from and wherewith strings in that order;
                // for example, "Collect &what&" with sb1 holding "wood" becomes "Collect wood".
                Scroll.QuestPanel.ObritraChecker.CheckSinglePlacer(Action, sb1, sb2, sb3);

                t = t.Replace(WHAT_PLACER, sb1.ToString());
                t = t.Replace(FROM_PLACER, sb2.ToString());
                t = t.Replace(WITH_PLACER, sb3.ToString());
            }

            // Unescape turns escape sequences from the table, such as \n, into real characters,
            // whether or not placeholders were found, and throws ArgumentException on an
            // unrecognized escape.
            ConditionText.text = Regex.Unescape(t);
        }

        // Use this for initialization
        private void Awake()
		{
            // A ReactiveProperty emits its current value on subscribe, so the icon updates at once
            // as well as on every later change.
            ImagePath.Subscribe(x => SetSprite(x));
            MainText.Subscribe(x =>
            {
                // Skips null keys, such as the value present before any text is assigned.
                if (x == null)
                {
                    return;
                }

                CheckPlacers(x);
            });

            // CheckState is replaced here, so any value or subscription placed on it before Awake
            // is lost.
            CheckState = new ReactiveProperty<CheckConditionVisualState>();

            CheckState.Subscribe(x =>
            {
                switch(x)
                {
                    // Condition met: hide the skip button's parent and show the check mark's
                    // parent.
                    case CheckConditionVisualState.Check:
                        SkipButton.transform.parent.gameObject.SetActive(false);
                        CheckImage.transform.parent.gameObject.SetActive(true);

                        break;

                    // Each switch into Cost replaces the previous click subscription on the trigger,
                    // so one click calls SkipAction once.
                    case CheckConditionVisualState.Cost:
                        SkipButton.transform.parent.gameObject.SetActive(true);
                        skipClickSubscription.Disposable = SkipButton.OnPointerClickAsObservable().Subscribe(y =>
                        {
                            Scroll.QuestPanel.SkipAction(ref Action);
                        });

                        // Currency is read only on entering Cost, so changing Currency alone later
                        // does not swap the icon; GOLD and CRYSTAL_EGG have icons, and any other
                        // value hides the image.
                        switch (Currency.Value)
                        {
                            case global::Currency.GOLD:
                                CurrencyImage.sprite = MyLoad.sprite("icon/coin_little", true);
                                CurrencyImage.gameObject.SetActive(true);
                                break;

                            case global::Currency.CRYSTAL_EGG:
                                CurrencyImage.sprite = MyLoad.sprite("icon/crystal_egg_little", true);
                                CurrencyImage.gameObject.SetActive(true);
                                break;

                            default:
                                CurrencyImage.gameObject.SetActive(false);
                                break;
                        }

                        CheckImage.transform.parent.gameObject.SetActive(false);

                        break;

                    // Neither the skip button nor the check mark is shown.
                    case CheckConditionVisualState.None:
                        SkipButton.transform.parent.gameObject.SetActive(false);
                        CheckImage.transform.parent.gameObject.SetActive(false);

                        break;
                }
            });
            // Cost is created fresh with value 0, so the cost text shows "0" until a value is set.
            Cost = new IntReactiveProperty();
            Cost.SubscribeToText(CheckCostText);
            // ConditionCount is already text and is shown as is.
            ConditionCount.SubscribeToText(ConditionCountText);
        }

        private void Start()
        {
            // Registration runs in Start, after Awake has wired every binding.
            Scroll.ConditionBoxesList.Add(this);
        }
	}
}
