/*
 * Смысл:   воспроизвести звук клика на UI
 * Важно!:  пока что не универсально, приходится перебирать теоретически все моджливые
 *          варианты, при добавлении других кнопок, итп, чтобы не писать новые скрипты
 * */



using UnityEngine;

public class ClickSound : MonoBehaviour
{

    private static ClickSound _instance;

    /// <summary>
    /// Lazily finds the first ClickSound in the scene and caches it. It stays null if there is none
    /// and retries on the next access.
    /// </summary>
    public static ClickSound instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ClickSound>();
            }

            return _instance;
        }
    }

    /*
     * Звуки
     * 
     * */

    public MySound click1;
    public MySound click2;
    public MySound click3;
    public MySound click4;
    public MySound click5;
    public MySound clickAll;

    /// <summary>
    /// These parameterless methods let each sound be hooked to a UI button event in the inspector.
    /// </summary>
    public void PlayClick1()
    {
        click1.play(0);
    }
    public void PlayClick2()
    {
        click2.play(0);
    }
    public void PlayClick3()
    {
        click3.play(0);
    }
    public void PlayClick4()
    {
        click4.play(0);
    }
    public void PlayClick5()
    {
        click5.play(0);
    }

    public void PlayClickAll()
    {
        clickAll.playRandom(0);
    }


}
