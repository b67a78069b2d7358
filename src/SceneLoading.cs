/*
 * Spinner that rotates the loader every frame until EventUILoaded arrives, then stops the rotation
 * and destroys its own GameObject.
 */
using UnityEngine;
using UniRx;

public class SceneLoading : MonoBehaviour
{
    public float SPEED = 10.0f;
    public Transform loader;

    private CompositeDisposable _disposable = new CompositeDisposable();

    void Awake()
    {
        Events.instance.AddListener<EventUILoaded>(UILoadedListener);
        Observable.EveryUpdate().Subscribe(x =>
        {
            loader.transform.Rotate(0, 0, SPEED);
        }).AddTo(_disposable);
    }

    void UILoadedListener(EventUILoaded arg)
    {
        // Stops the per-frame subscription before the object is destroyed.
        _disposable.Clear();
        Destroy(this.gameObject);
    }

    void OnDisable()
    {
        Events.instance.RemoveListener<EventUILoaded>(UILoadedListener);
    }
}
