/*
 * Splash-screen step: Start sets up the app singleton and consent canvas, then after three
 * seconds, or on a click once consent is chosen, LoadScene shows the consent canvas and its
 * callback starts ads and loads SceneLoader.
 */
using DG.Tweening;
using NORBENIA.GDPR;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class Logo : MonoBehaviour {
	private const float SHOW_DELAY = 3;

	// Use this for initialization
	void Start () {
        MApplication.instance.Init();      
        GDPRCanvasInit();

        Invoke("LoadScene", SHOW_DELAY);        
	}

	private void Update()
	{
        if ((Input.GetMouseButtonDown(0) && NORBENIA.GDPR.Settings.ConsentIsSelect))
        {
            // Drops the pending timed call so LoadScene isn't run a second time.
            CancelInvoke();

            LoadScene();
            
        }
    }

    void GDPRCanvasInit()
    {        
        GDPRCanvas.instance.Init();
    }

    void LoadScene()
    {      
        GDPRCanvas.instance.Show(false, () =>
        {
            MyAppodeal.instance.Init();

            SceneManager.LoadScene("SceneLoader");
        });
    }
}
