using UnityEngine;

public class AppMetricaPush : MonoBehaviour {
	private static bool _isInitialized = false;
	
	public static IYandexMetricaPush Instance
	{
		get {
			if (_instance == null) {
				lock (syncRoot) {
					if (_instance == null) {
						switch (Application.platform) {
#if UNITY_IPHONE || UNITY_IOS
							case RuntimePlatform.IPhonePlayer:
								_instance = new YandexAppMetricaPushImpl();
								break;
#endif
							default:
								_instance = new YandexAppMetricaPushDummy();
								break;
						}
					}
				}
				
			}
			return _instance; 
		}
	}
	
	static IYandexMetricaPush _instance = null;
	
	private static object syncRoot = new Object();
	// Use this for initialization
	void Start () {
		if (!_isInitialized) {
			_isInitialized = true;
			DontDestroyOnLoad(gameObject);
			Instance.Initialize();
		}

	}
	
	void Awake() 
	{
		if (_isInitialized) {
			Destroy(gameObject);
		}
	}
}
