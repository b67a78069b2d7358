/*
 * Runs scene switching as a per-frame state machine on an object that persists across loads. Awake
 * fills a delegate table indexed by SceneStateEnum, and Update calls the handler for the current
 * state once per frame; each handler moves _SceneState on. SwitchScene only records the target
 * name and parameters. The Run state sees that the current and next names differ and starts Reset,
 * Preload, Load, Unload (skipped when no current scene is recorded), Postload, Ready and then Run
 * again. Subclasses hook into each stage by overriding the protected virtual methods.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public abstract class AbstractSceneManager : MonoBehaviour
{
	public object[] CurrentSceneParams { get; protected set; }
	public string CurrentSceneName { get { return _CurrentSceneName; } }
	protected string PreviousSceneName { get { return _PreviousSceneName; } }
	protected string NextSceneName { get { return _NextSceneName; } }
    protected SceneStateEnum SceneState { get { return _SceneState; } }

    private string _PreviousSceneName = string.Empty;
    private string _CurrentSceneName = string.Empty;
    private string _NextSceneName = string.Empty;
    private string _LoadingSceneName = string.Empty;
    private AsyncOperation _ResourceUnloadTask;
    private AsyncOperation _SceneLoadTask;
    private SceneStateEnum _SceneState;
    /// <summary>
    /// One handler per state, indexed by the integer value of SceneStateEnum; filled in Awake and
    /// cleared in OnDestroy.
    /// </summary>
    private UpdateDelegate[] _UpdateDelegates;

    protected enum SceneStateEnum
    {
        None,
        Reset,
        Preload,
        Load,
        Unload,
        Postload,
        Ready,
        Run,
        /// <summary>
        /// Not a state: its integer value sizes the handler array so every real state has a slot.
        /// </summary>
        Count_
    }

    private delegate void UpdateDelegate();
	
	protected virtual void Awake()
	{
        // The manager must outlive the scene it sits in, or the switch it starts could not finish.
        GameObject.DontDestroyOnLoad(gameObject);

        _UpdateDelegates = new UpdateDelegate[(int)SceneStateEnum.Count_];

        // None is the default value of _SceneState, so the first Update runs the Ready handler for
        // the already open scene and then moves to Run.
        _UpdateDelegates[(int)SceneStateEnum.None] = UpdateSceneReady;
        _UpdateDelegates[(int)SceneStateEnum.Reset] = UpdateSceneReset;
        _UpdateDelegates[(int)SceneStateEnum.Preload] = UpdateScenePreload;
        _UpdateDelegates[(int)SceneStateEnum.Load] = UpdateSceneLoad;
        _UpdateDelegates[(int)SceneStateEnum.Unload] = UpdateSceneUnload;
        _UpdateDelegates[(int)SceneStateEnum.Postload] = UpdateScenePostload;
        _UpdateDelegates[(int)SceneStateEnum.Ready] = UpdateSceneReady;
        _UpdateDelegates[(int)SceneStateEnum.Run] = UpdateSceneRun;

		CurrentSceneParams = new object[0];

		// Current and next start equal, so Run stays idle until SwitchScene sets a different name.
		_CurrentSceneName = _NextSceneName = SceneManager.GetActiveScene().name;
	}
	
	protected virtual void Start()
	{
	}

    protected void Update()
	{
        if (null != _UpdateDelegates[(int)_SceneState])
        {
            _UpdateDelegates[(int)_SceneState]();
        }
	}

	protected virtual void OnDestroy()
	{
        if (null != _UpdateDelegates)
        {
            for (int i = 0; i < _UpdateDelegates.Length; ++i)
            {
                _UpdateDelegates[i] = null;
            }
            _UpdateDelegates = null;
        }
    }

    /// <summary>
    /// Switches the scene
    /// </summary>
    /// <param name="nextSceneName">Next scene.</param>
    /// <param name="parameters">Parameters.</param>
    public virtual void SwitchScene(string nextSceneName, params object[] parameters)
    {
        // A repeat request for the pending name is ignored, parameters included. A new name set
        // mid-switch takes effect afterwards, because Preload copies the target into
        // _LoadingSceneName and Run compares again.
        if (nextSceneName != _NextSceneName)
        {
            CurrentSceneParams = parameters;

            _NextSceneName = nextSceneName;
        }
    }

    protected virtual void OnCurrentSceneClose()
    {
    }

    protected virtual bool ShallCallGCCollectOnCurrentSceneClose()
    {
        return true;
    }

    protected virtual void OnNextScenePreload()
    {
    }

    protected virtual void OnNextSceneLoadProgressUpdate(float progress)
    {
    }

    protected virtual void OnCurrentScenePreUnLoad()
    {
    }

    protected virtual void OnCurrentSceneUnLoadProgressUpdate(float progress)
    {
    }

    protected virtual void OnNextScenePostLoad()
    {
    }

    protected virtual bool ShallCallGCCollectOnCurrentSceneReady()
    {
        return false;
    }

    protected virtual void OnCurrentSceneReadyAndRunning()
    {
    }

    private void UpdateSceneReset()
    {
        // An empty current name means no scene has been recorded yet, so the close hook and
        // collection are skipped.
        if (_CurrentSceneName != string.Empty)
        {
            OnCurrentSceneClose();

            if (ShallCallGCCollectOnCurrentSceneClose())
            {
                System.GC.Collect();
            }
        }

        _SceneState = SceneStateEnum.Preload;
    }

    private void UpdateScenePreload()
    {
        OnNextScenePreload();

        // Snapshot of the target, so later SwitchScene calls cannot change the scene being loaded.
        _LoadingSceneName = _NextSceneName;
        _SceneLoadTask = SceneManager.LoadSceneAsync(_LoadingSceneName);

        _SceneState = SceneStateEnum.Load;
    }

    private void UpdateSceneLoad()
    {
        if (_SceneLoadTask.isDone)
        {
            _SceneLoadTask = null;

            // With no recorded current scene there is nothing to unload, so Unload is skipped.
            if (_CurrentSceneName == string.Empty)
            {
                _SceneState = SceneStateEnum.Postload;
            }
            else
            {
                _SceneState = SceneStateEnum.Unload;
            }
        }
        else
        {
            OnNextSceneLoadProgressUpdate(_SceneLoadTask.progress);
        }
    }

    private void UpdateSceneUnload()
    {
        // Two phases: the first frame calls the hook and starts the asset unload, and later frames
        // poll it until done.
        if (_ResourceUnloadTask == null)
        {
            OnCurrentScenePreUnLoad();

            _ResourceUnloadTask = Resources.UnloadUnusedAssets();
        }
        else
        {
            if (_ResourceUnloadTask.isDone)
            {
                _ResourceUnloadTask = null;

                _SceneState = SceneStateEnum.Postload;
            }
            else
            {
                OnCurrentSceneUnLoadProgressUpdate(_ResourceUnloadTask.progress);
            }
        }
    }

    private void UpdateScenePostload()
    {
        OnNextScenePostLoad();

        // Names shift only after the post-load hook, so that hook still sees the old
        // CurrentSceneName.
        _PreviousSceneName = _CurrentSceneName;
        _CurrentSceneName = _LoadingSceneName;

        _SceneState = SceneStateEnum.Ready;
    }

    private void UpdateSceneReady()
    {
        if (ShallCallGCCollectOnCurrentSceneReady())
        {
            System.GC.Collect();
        }
        // Run is set before the hook, so a SwitchScene call made inside the hook is noticed on the
        // next frame.
        _SceneState = SceneStateEnum.Run;

        OnCurrentSceneReadyAndRunning();
    }

    private void UpdateSceneRun()
    {
        if (_CurrentSceneName != _NextSceneName)
        {
            _SceneState = SceneStateEnum.Reset;
        }
    }
}
