using UnityEngine;

/// <summary>
/// Является оболочкой для всех данных нацеленных на качество изображения (дальность прорисовки, облачность, и тому подобное), и на производительность приложения (fps).
/// Та же автоматически изменяет настройки для приложения, для того чтобы нагрузка не превышала допустимую.
/// </summary>
public class AverageFPS : MonoBehaviour {
	private const float CHECK_FPS_DELAY = 1f;
	private const float TARGET_FPS = 15f;
	private const int STEP_CAMERA = 5;

	public BelnoFen.Game.Utility.WorldCell.WorldToCellLoad WorldLoader;

	public TOD_Weather weater;

	public CameraClipLayer cameraClipLayer;

	private float deltaTime = 0;
	public float RangeFog;

	/// <summary>
	/// Текуще расстояния отрисовки
	/// </summary>
	private int cameraDistance = 0;
	private Camera mainCamera;
	private Camera skyCamera;

	private float averageValue = TARGET_FPS;

	void Start () {
		cameraDistance = MyGameManager.cameraDistance;
		InvokeRepeating("ChechFPSRepeating", CHECK_FPS_DELAY, CHECK_FPS_DELAY);
	}

	void Update() {
		// Skipping zero frame times keeps the smoothed deltaTime above zero before 1/deltaTime.
		if(Time.deltaTime > 0) {
			// Exponential moving average of frame time with weight 0.1.
			deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
			// Each frame halves the gap to the smoothed rate. A smoothed 0.05 s gives 20 fps, so
			// an average of 15 becomes 17.5.
			averageValue = (averageValue + (1.0f / deltaTime)) / 2f;
		}
	}

	private void ChechFPSRepeating() {
		// Автоматически подстраивает дальность отрисовки
		if(MyGameManager.autoDistance) {
			UpdateCameraDistance();
		}

		UpdateFog();
	}

	public void UpdateCameraDistance() {
		// The whole-fps surplus over the target. An average of 18 gives 3, which moves the
		// distance by 15.
		int error = (int)(averageValue - TARGET_FPS);

		cameraDistance = MyGameManager.cameraDistance;
		// Stops stepping once the distance is at a limit in the direction the error pushes.
		if((error > 0 && cameraDistance >= MyGameManager.MaxCameraDistance) || (error < 0 && cameraDistance <= MyGameManager.MinCameraDistance)) {
			return;
		}
				
		cameraDistance += error * STEP_CAMERA;
		SetCameraDistance(cameraDistance);
	}

	public void SetCameraDistance(int camDistance) {
		cameraDistance = Mathf.Clamp(camDistance, MyGameManager.MinCameraDistance, MyGameManager.MaxCameraDistance);

		MyGameManager.cameraDistance = cameraDistance;
		SetMainCameraFarClipPlane(cameraDistance);
		// Shadows reach a quarter of the view distance, capped at 1.5 times the minimum. Distance
		// 400 gives 100 unless the cap is lower.
		QualitySettings.shadowDistance = Mathf.Min(cameraDistance / 4f, MyGameManager.MinCameraDistance * 1.5f);
		if(WorldLoader) {
			WorldLoader.UpdateCameraDistance();
		}
	}

	public void UpdateFog() {
		if(!MyGameManager.fog) {
			if(RenderSettings.fog) {
				RenderSettings.fog = false;
			}
			return;
		}

		float fogStartDistance = 0; // For Unity Fog Mode.Linear, sets distance where fog starts.
		float fogEndDistance = 0; // For Unity Fog Mode.Linear, sets distance where fog reaches maximum.
		
		// Weather types other than these three leave both targets at 0.
		if(weater.Weather == TOD_WeatherType.Clear) {
			// RangeFog 1 and distance 300 put fog from 180 to 360.
			fogStartDistance = cameraDistance * RangeFog * 0.6f;
			fogEndDistance = cameraDistance * RangeFog * 1.2f;
		} else if(weater.Weather == TOD_WeatherType.Dust) {
			fogStartDistance = 150;
			fogEndDistance = 400;
		} else if(weater.Weather == TOD_WeatherType.Fog) {
			fogStartDistance = 50;
			fogEndDistance = 300;
		}

		// Mathf.Lerp clamps FadeTime to 0..1. At 1 the fog snaps to the target; smaller values
		// ease toward it on each call.
		RenderSettings.fogStartDistance = Mathf.Lerp(RenderSettings.fogStartDistance, fogStartDistance, weater.FadeTime);
		RenderSettings.fogEndDistance = Mathf.Lerp(RenderSettings.fogEndDistance, fogEndDistance, weater.FadeTime);
	}

	/// <summary>
	/// Sets the main camera far clip plane, он же дальность видимости камеры.
	/// </summary>
	/// <param name="cameraDistance">Camera distance.</param>
	public void SetMainCameraFarClipPlane(float cameraDistance) {
		// Re-fetches Camera.main when the cached camera is gone or inactive, for example after a
		// camera switch.
		if(mainCamera == null || mainCamera.gameObject.activeSelf == false) {
			mainCamera = Camera.main;
		}
		if(mainCamera) {
			// The far plane is four times the view distance, capped at MaxCameraSKY.
			mainCamera.farClipPlane = Mathf.Min(cameraDistance * 4, (float)MyGameManager.MaxCameraSKY);
		}
	}
}
