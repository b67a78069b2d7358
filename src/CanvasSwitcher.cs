/*
 * Switches between the 3D scene and a full-screen canvas. Switching on hides the SceneController
 * and SceneQuest objects, shows the canvas, and calls showPanel once on the first sample of a
 * three-frame UniRx SampleFrame, so the callback runs after a short frame delay. SwitchOffCanvas
 * reverses this.
 */
using UniRx;
using UnityEngine;

public class CanvasSwitcher
{
	static Camera _mainCamera;
	static void SwitchOn(Canvas canvas)
	{
		SceneController.instance.gameObject.SetActive(false);
		Survival.Obritra.SceneQuest.Instance.gameObject.SetActive(false);
		canvas.gameObject.SetActive(true);
	}

	public static void SwitchOnCanvas(Canvas canvas,System.Action showPanel)
    {
		SwitchOn(canvas);
		Observable.EveryUpdate().SampleFrame(3, FrameCountType.Update).First().Subscribe(x =>
		{
			showPanel.Invoke();
		}
		);
	}

	public static void SwitchOnCanvas(Canvas canvas, System.Action<Survival.Obritra.Obritra> showPanel,Survival.Obritra.Obritra parameterObritra)
	{
		SwitchOn(canvas);
		Observable.EveryUpdate().SampleFrame(3, FrameCountType.Update).First().Subscribe(x =>
		{
			showPanel.Invoke(parameterObritra);
		}
		);
	}

	public static void SwitchOffCanvas(Canvas canvas)
	{
		canvas.gameObject.SetActive(false);
		SceneController.instance.gameObject.SetActive(true);
		Survival.Obritra.SceneQuest.Instance.gameObject.SetActive(true);
	}
	
	public static void ControllerOff()
	{
	}


    public static void ControllerOn()
    {
    }
}
