/*
 * Static access point, set in Awake, for the island scene's player transform, cameras, spawners
 * and managers, including the SaveManager and the screenshot camera that SaveManager reads.
 */
using UnityEngine;

public class SceneIsland : MonoBehaviour
{
    public static SceneIsland instance;

    public Transform player;

    public ThirdPersonCharacter thirdPersonCharacter;
    public ThirdPersonCameraController cameraController;
    public PlayerAutoTarget playerAutoTarget;
    public TameManager tameManager;
    public SaveManager saveManager;
    public Camera CameraScreenShot;
    public AverageFPS averageFPS;
    public SpawnBuildingController spawnBuildingController;
    public SpawnResourceController spawnResourceController;
    public SpawnAnimalController spawnAnimalController;

    [Header("panel Admin only")]
    public WeatherUpdateer weatherUpdater;
    public GameObject consoleObj;
    public GameObject fpsObj;

    void Awake()
    {
        instance = this;
    }

    
}
