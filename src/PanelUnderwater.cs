/*
 * Underwater overlay. Show fades a dark image in to UnderwaterDarkAlpha. Hide fades it and the
 * oxygen warning out, then disables the object one second later. DoPulseBack starts an endless
 * pulse on the warning image. While the component is enabled, Update refreshes the oxygen fill
 * every frame. _isShown and _isPulse make repeated Show, Hide and pulse calls do nothing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PanelUnderwater : MonoBehaviour {
    bool isUpdate;
    public Image DarkPanel;
    public Image UnderwaterEffect;
    public Image OxygenHungryPanel;
    public float UnderwaterDarkAlpha;
    public Image OxygenSlider;

    private bool _isShown;
    private bool _isPulse;

    void OnEnable() {
        isUpdate = true;
        // The event argument is not read by UpdateOxygenSlider, so an empty EventUpdateFood just
        // forces an immediate refresh on enable.
        UpdateOxygenSlider(new EventUpdateFood());
    }

    void OnDisable() {
        isUpdate = false;
    }

    public void Show() {
        if (_isShown) return;
        // Cancels a DisableObject still pending from an earlier Hide, so re-showing within that
        // second isn't switched off afterwards. DOKill stops any fade still running.
        CancelInvoke();
        DarkPanel.DOKill();
        OxygenHungryPanel.DOKill();
        // DOKill has also stopped the pulse tween, but the warning image stays visible if a pulse
        // was active.
        if (!_isPulse) OxygenHungryPanel.gameObject.SetActive(false);

        _isShown = true;
        DarkPanel.color = new Color(1f, 1f, 1f, 0f);
        gameObject.SetActive(true);
        // SetUpdate(true) runs the fade on unscaled time, so it plays even when timeScale is 0.
        DarkPanel.DOFade(UnderwaterDarkAlpha, 0.5f).SetEase(Ease.Linear).SetUpdate(true).Play();
    }

    public void SetUnderwaterEffect(bool value) {
        UnderwaterEffect.gameObject.SetActive(value);
    }

    public void Hide() {
        if (!_isShown) return;
        _isShown = false;
        _isPulse = false;
        DarkPanel.DOKill();
        OxygenHungryPanel.DOKill();
        OxygenHungryPanel.DOFade(0f, 0.5f).SetEase(Ease.Linear).SetUpdate(true).Play().OnComplete(() => OxygenHungryPanel.gameObject.SetActive(false));
        DarkPanel.DOFade(0f, 0.5f).SetEase(Ease.Linear).SetUpdate(true).Play().OnComplete(() => {
            // Disabling is delayed by one more second through Invoke, and is skipped if the object
            // is already inactive.
            if (gameObject.activeSelf) WaitAndDisable();
        });
    }

    public void DoPulseBack() {
        if (_isPulse) return;
        _isPulse = true;
        OxygenHungryPanel.gameObject.SetActive(true);
        OxygenHungryPanel.color = new Color(1f, 1f, 1f, 0.3f);
        // Fades the alpha from 0.3 to 0.7 over 0.7 s; -1 loops forever, and Yoyo plays each loop
        // back the other way.
        OxygenHungryPanel.DOFade(0.7f, 0.7f).SetEase(Ease.InOutSine).SetUpdate(true).SetLoops(-1, LoopType.Yoyo).Play();
    }

    void WaitAndDisable() {
        Invoke("DisableObject", 1f);
    }

    void WaitAndDisableCancle() {
        CancelInvoke("DisableObject");
    }

    void DisableObject() {
        gameObject.SetActive(false);
    }

    void Update() {
        if (isUpdate) {
            UpdateOxygenSlider(null);
        }
    }

    private void UpdateOxygenSlider(EventUpdateFood eventUpdateFood) {
        // The fill is the oxygen-to-max ratio; for example, 30 of 60 gives 0.5. Each call kills
        // the previous tween and starts a new 0.5 s ease toward the latest value.
        float value = MyPlayer.instance.stats.GetStatValue(StatEnum.OXYGEN) / MyPlayer.instance.stats.GetStatValue(StatEnum.MAX_OXYGEN);
        OxygenSlider.DOKill();
        OxygenSlider.DOFillAmount(value, 0.5f).SetEase(Ease.OutExpo).Play();
    }
}
