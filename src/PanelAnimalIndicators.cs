/*
 * Drives an animal's overhead indicator from a distance value, showing more detail at smaller
 * distances. SetIndicatorState picks a band: Hp under 70, State under 200, Mode under 350,
 * otherwise None. It then updates the two icons and scales and lifts the panel with distance, and
 * in the Hp band it tweens the health bar. ActivateIndicators shows, hides and resizes the images
 * only when the band changes. Once an HP tween completes with a negative value, the panel is
 * marked dead and hides on the next call.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PanelAnimalIndicators : MonoBehaviour
{
    /// <summary>
    /// Starts as Default, which SetIndicatorState(float) never returns, so the first call always
    /// runs ActivateIndicators.
    /// </summary>
    private AnimalIndicatorState _indicatorState = AnimalIndicatorState.Default;

    public Image ModeImage;
    public Image StateImage;
    public Image HpImage;

    [Header("States Icons")]
    public Sprite IconStateRunAway;
    public Sprite IconStateAttack;
    public Sprite IconStateRoam;

    [Header("Modes Icons")]
    public Sprite IconModeAgressive;
    public Sprite IconModeGuard;
    public Sprite IconModeIndifferent;
    public Sprite IconModeShy;
    public Sprite IconModeRunAway;

    /// <summary>
    /// Band limits in the units of the distance argument, checked from smallest to largest.
    /// </summary>
    private float _modeDistance = 350;
    private float _stateDistance = 200;
    private float _hptateDistance = 70;

    private float _maxYPosition = 20f;

    private LayoutElement _modeLayoutElement;
    private LayoutElement _stateLayoutElement;
    private LayoutElement _hpLayoutElement;

    /// <summary>
    /// Scale range: a panel at distance 30 or less gets _minScale, and one at 380 or more gets
    /// _maxScale.
    /// </summary>
    public float _maxScale = 4f;
    public float _minScale = 1f;

    private RectTransform _modeRectTransform;
    private RectTransform _stateRectTransform;
    private RectTransform _hpRectTransform;

    /// <summary>
    /// Gates UpdateHp so only one fill tween runs at a time; values that arrive during a tween are
    /// dropped.
    /// </summary>
    private bool _hpUpdateing;
    /// <summary>
    /// Set once an HP tween ends with a negative value. Nothing in this class clears it, so the
    /// panel keeps hiding itself afterwards.
    /// </summary>
    private bool _isDead;

    void Awake()
    {
        Initialize();
    }

    /// <summary>
    /// Re-fetches the cached components whenever the object is enabled; on first activation this
    /// repeats Awake's call.
    /// </summary>
    private void OnEnable()
    {
        Initialize();
    }

    private void Initialize()
    {
        _modeLayoutElement = ModeImage.GetComponent<LayoutElement>();
        _stateLayoutElement = StateImage.GetComponent<LayoutElement>();
        // The HP layout and rect come from HpImage's parent, the bar container that is shown and
        // hidden as a whole.
        _hpLayoutElement = HpImage.transform.parent.GetComponent<LayoutElement>();

        _modeRectTransform = ModeImage.GetComponent<RectTransform>();
        _stateRectTransform = StateImage.GetComponent<RectTransform>();
        _hpRectTransform = HpImage.transform.parent.GetComponent<RectTransform>();
    }


    public void SetIndicatorState(float distance, AnimalController.AnimalState mode, NPCAIEnum state, AnimalObject animal, int maxHp)
    {
        if (_isDead)
        {
            gameObject.SetActive(false);
            return;
        }

        // Icons are updated on every call, but layout changes only when the band changes.
        var indicatorState = SetIndicatorState(distance);

        SetStateIndicator(state);
        SetModeIndicator(mode, state);

        // Normalised distance for scale and height: distance 100 gives (100 - 30) / 350 = 0.2, so
        // scale is 1 + 0.2 × (4 - 1) = 1.6 and height is 4. Lerp clamps, so distances below 30 or
        // above 380 stop at the ends.
        var currentMinMax = (distance - 30) / _modeDistance;

        transform.localScale = Vector3.Lerp(Vector3.one * _minScale, Vector3.one * _maxScale, currentMinMax);

        var yPosition = Mathf.Lerp(0, _maxYPosition, currentMinMax);
        transform.localPosition = new Vector3(0, yPosition, 0);

        if (indicatorState == AnimalIndicatorState.Hp)
        {
            // Current HP is looked up in the player's animal collection by unique id and type id;
            // when no entry is found, the bar is tweened to 0.
            var attackAnimal = MyPlayer.instance.animals.GetAnimal(animal.uniqueId, animal.typeId);
            if (attackAnimal != null)
            {
                // Both operands are cast to float, so hp 30 of 120 gives 0.25 rather than integer
                // 0.
                UpdateHp((float)attackAnimal.hp / (float)maxHp);
            }
            else
            {
                UpdateHp(0);
            }
        }

        // Returns before touching layout while the band is unchanged, so resize tweens are not
        // restarted on every call.
        if (_indicatorState == indicatorState)
            return;

        _indicatorState = indicatorState;
        ActivateIndicators();
    }

    void ActivateIndicators()
    {
        switch (_indicatorState)
        {
            // None also deactivates the panel itself; a later band change to another case
            // activates it again.
            case AnimalIndicatorState.None:
                gameObject.SetActive(false);
                HpImage.transform.parent.gameObject.SetActive(false);
                ModeImage.gameObject.SetActive(false);
                StateImage.gameObject.SetActive(false);
                break;

            case AnimalIndicatorState.Mode:
                ModeImage.gameObject.SetActive(true);

                // Mode shrinks the state and HP rects to zero size over 0.5 s and turns the HP
                // container off, while StateImage stays active at zero size.
                _stateRectTransform.DOSizeDelta(new Vector2(0, 0), 0.5f).Play();
                _hpRectTransform.DOSizeDelta(new Vector2(0, 0), 0.5f).Play();
                _hpRectTransform.gameObject.SetActive(false);
                _modeRectTransform.DOSizeDelta(new Vector2(_modeLayoutElement.preferredHeight, _modeLayoutElement.preferredHeight), 0.5f).Play();

                gameObject.SetActive(true);
                break;

            case AnimalIndicatorState.State:
                HpImage.transform.parent.gameObject.SetActive(false);
                ModeImage.gameObject.SetActive(true);
                StateImage.gameObject.SetActive(true);

                _modeRectTransform.DOSizeDelta(new Vector2(_modeLayoutElement.preferredHeight, _modeLayoutElement.preferredHeight),
                    0.5f).Play();
                _stateRectTransform.DOSizeDelta(new Vector2(_stateLayoutElement.preferredWidth, _stateLayoutElement.preferredWidth),
                    0.5f).Play();

                gameObject.SetActive(true);
                break;

            case AnimalIndicatorState.Hp:
                HpImage.transform.parent.gameObject.SetActive(true);
                ModeImage.gameObject.SetActive(true);
                StateImage.gameObject.SetActive(true);

                _hpRectTransform.DOSizeDelta(new Vector2(_hpLayoutElement.preferredWidth, _hpLayoutElement.preferredHeight),
                    0.5f).Play();
                _modeRectTransform.DOSizeDelta(new Vector2(_modeLayoutElement.preferredWidth, _modeLayoutElement.preferredWidth),
                    0.5f).Play();
                _stateRectTransform.DOSizeDelta(new Vector2(_stateLayoutElement.preferredHeight, _stateLayoutElement.preferredHeight),
                    0.5f).Play();

                gameObject.SetActive(true);
                break;
        }
    }

    private AnimalIndicatorState SetIndicatorState(float distance)
    {
        // The nearest band is checked first: distance 50 gives Hp, 150 gives State, 300 gives
        // Mode, and 350 or more gives None.
        if (distance < _hptateDistance)
        {
            return AnimalIndicatorState.Hp;
        }
        else if (distance < _stateDistance)
        {
            return AnimalIndicatorState.State;
        }
        else if (distance < _modeDistance)
        {
            return AnimalIndicatorState.Mode;
        }
        else
        {
            return AnimalIndicatorState.None;
        }
    }

    private void UpdateHp(float hp)
    {
        if (!_hpUpdateing)
        {
            _hpUpdateing = true;
            // The fill tween runs for 0.2 s with OutExpo easing. Completion releases the gate only
            // for non-negative values, so a negative value leaves _hpUpdateing true and also sets
            // _isDead.
            HpImage.DOFillAmount(hp, 0.2f).SetEase(Ease.OutExpo).Play().OnComplete(() =>
            {
                if (hp < 0)
                {
                    _isDead = true;
                }
                else
                {
                    _hpUpdateing = false;
                }
            });
        }
    }

    /// <summary>
    /// Maps the AI enum to the ModeImage sprite; enum values without a case keep the previous
    /// sprite.
    /// </summary>
    private void SetStateIndicator(NPCAIEnum state)
    {
        switch (state)
        {
            case NPCAIEnum.AGGRESSIVE:
                ModeImage.sprite = IconModeAgressive;
                break;

            case NPCAIEnum.INDIFFERENT:
                ModeImage.sprite = IconModeIndifferent;
                break;

            case NPCAIEnum.SHY:
                ModeImage.sprite = IconModeShy;
                break;

            case NPCAIEnum.GUARD:
                ModeImage.sprite = IconModeGuard;
                break;

            case NPCAIEnum.RUNAWAY:
                ModeImage.sprite = IconModeRunAway;
                break;
        }
    }

    /// <summary>
    /// Maps the animal state to the StateImage sprite. WALK shows the run-away icon only when the
    /// AI enum is RUNAWAY, the two target states show the attack icon, and the other listed states
    /// show roam.
    /// </summary>
    private void SetModeIndicator(AnimalController.AnimalState mode, NPCAIEnum state)
    {
        switch (mode)
        {
            case AnimalController.AnimalState.IDLE:
            case AnimalController.AnimalState.EAT:
            case AnimalController.AnimalState.SLEEP:
            case AnimalController.AnimalState.DIE:
                StateImage.sprite = IconStateRoam;
                break;

            case AnimalController.AnimalState.WALK:
                if (state == NPCAIEnum.RUNAWAY)
                    StateImage.sprite = IconStateRunAway;
                else
                    StateImage.sprite = IconStateRoam;
                break;

            case AnimalController.AnimalState.WALKING:
                StateImage.sprite = IconStateRoam;
                break;

            case AnimalController.AnimalState.FIND_TARGET:
            case AnimalController.AnimalState.ATTACK_TARGET:
                StateImage.sprite = IconStateAttack;
                break;
        }
    }
}
