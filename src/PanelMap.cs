/*
 * Places player, bed and grave markers on a scaled map image from world positions, and zooms the
 * map with a slider.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelMap : MonoBehaviour
{
    public RectTransform MapPlayer;
    public RectTransform Grave;
    public RectTransform Bed;

    public RectTransform Content;

    public Slider Zoom;

    float mapLenght = 335f; //in pixel
    float realLength = 9300f; //in WordCordinates
    float mapToReal;
    float mapScale = 1f;

    bool isInit = false;

    void Init()
    {
        if (isInit)
            return;
        isInit = true;
        // 335 px over 9300 world units, about 0.036 px per unit; realToMap negates x and z, so
        // world (1000, y, 2000) maps to about (-36, -72).
        mapToReal = mapLenght / realLength;
        mapScale = Zoom.value;
        Content.localScale = Vector2.one * mapScale;
    }
    void OnEnable()
    {
        Init();
        // Vector3.zero counts as having no bed or grave, and hides that marker.
        if (MyPlayer.instance.bedPosition != Vector3.zero)
        {
            SetBedOn(MyPlayer.instance.bedPosition);
        }
        else
        {
            SetBedOff();
        }

        if (MyPlayer.instance.diePosition != Vector3.zero)
        {
            SetGraveOn(MyPlayer.instance.diePosition);
        }
        else
            SetGraveOff();
        UpdatePlayerPos();
    }

    void OnDisable()
    {
        Resources.UnloadUnusedAssets();
    }

    void UpdatePlayerPos()
    {
        Transform player = SceneIsland.instance.player;
        Vector2 pos = realToMap(player.position);
        MapPlayer.anchoredPosition = pos;
        // Turns the marker opposite to the player's yaw, since UI z-rotation runs the other way: a
        // yaw of 90 gives 270.
        MapPlayer.localEulerAngles = new Vector3(0, 0, 360 - player.eulerAngles.y);
    }
    void SetBedOn(Vector3 BedPosition)
    {
        Bed.gameObject.SetActive(true);
        Bed.anchoredPosition = realToMap(BedPosition);
    }
    void SetBedOff()
    {
        Bed.gameObject.SetActive(false);
        Bed.anchoredPosition = Vector2.zero;
    }
    void SetGraveOn(Vector3 deadPlayerPosition)
    {
        Grave.gameObject.SetActive(true);
        Grave.anchoredPosition = realToMap(deadPlayerPosition);
    }
    void SetGraveOff()
    {
        Grave.gameObject.SetActive(false);
        Grave.anchoredPosition = Vector2.zero;
    }

    public void ZoomValueChange()
    {
        mapScale = Zoom.value;
        Content.localScale = Vector2.one * mapScale;
    }

    Vector2 realToMap(Vector3 realPosition)
    {
        return new Vector2(-realPosition.x, -realPosition.z) * mapToReal;
    }
}
