/*
 * Loading screen that spins the loader transform by SPEED degrees around z every frame and loads
 * NextScene, replacing the current scenes. When NextScene is the island scene for the current
 * quality prefix, it also makes the SDK loading call and reports progress events.
 */
using UnityEngine;
using System.Collections;
using System;
using UniRx;

public class SceneLoader : MonoBehaviour
{
    private const float step = 0.05f;
    public float SPEED = 10.0f;
    public Transform loader;
    private CompositeDisposable _disposable = new CompositeDisposable();
	public static string NextScene = "Menu";
    private void Start()
    {
        Observable.EveryUpdate().Subscribe(x =>
        {
            loader.transform.Rotate(0, 0, SPEED);
        }).AddTo(_disposable);

        if (NextScene == ("Island" + QualityManager.prefixScene))
        {
            Debug.Log("玩家点击的Loading展示插屏");
            UnityCallSDK.Instance.Loading(null);
            StartCoroutine(LoadLevelWithProgress());
            
            // LoadingNumber is reported only the first time, guarded by a PlayerPrefs flag;
            // LoadingTimes is reported on every island load.
            if (PlayerPrefs.GetInt("LoadingNumber") == 0)
            {
                PlayerPrefs.SetInt("LoadingNumber", 1);
                UnityCallSDK.U3dCallSDKGameProgress("LoadingNumber", null, null, null, null);
            }
            UnityCallSDK.U3dCallSDKGameProgress("LoadingTimes", null, null, null, null);
        }
        else
        {
            Debug.Log("非玩家点击的Loading不展示插屏");
            StartCoroutine(LoadLevelWithProgress());
            
        }
    }

    private IEnumerator LoadLevelWithProgress()
    {
        AsyncOperation async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(NextScene);
        while (!async.isDone)
        {
            yield return null;
        }
    }
		
    /// <summary>
    /// Clearing disposes the per-frame rotation subscription.
    /// </summary>
    void OnDisable()
    {
        _disposable.Clear();
    }
}
