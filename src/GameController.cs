/*
 * Owns the run's lifecycle through static flags. StartGame spawns the world, resets score, effects
 * and overlays, and sets time running. EndGame shows the game-over UI, records a score entry and
 * freezes time, while Restart tears the world down and calls StartGame again. GoodToGo, which
 * requires a started, unpaused game with a live world, is what the floor, spawner and player
 * updates check before doing anything.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{

    private static GameController instance;
    public static GameController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = GameObject.Find("UI").GetComponent<GameController>();
            }
            return instance;
        }
    }

    public static bool gameStarted = false;
    public static bool gamePaused = false;
    [SerializeField] private bool debugMode;

    public static bool GoodToGo => gameStarted && !gamePaused && Instance.world != null;
    [SerializeField] private GameObject worldPrefab;
    private GameObject world;
    [SerializeField] private Camera startCamera;

    public static float timeGameStarted;

    public static bool DebugMode => Instance.debugMode;

    // Start is called before the first frame update
    void Start()
    {
       
    }

    /// <summary>
    /// Runs the action one frame later through a coroutine on the controller.
    /// </summary>
    private static void Invoke(System.Action action)
    {
        Instance.StartCoroutine(Invoker(action));
    }
    static IEnumerator Invoker(System.Action action)
    {
        yield return null;
        action.Invoke();
    }
    public static void StartGame()
    {
        Instance.world = Instantiate(Instance.worldPrefab);
        // The rename lets the path lookups "World/Player", "World/Terrain" and
        // "World/Interactables" find the new world's children instead of a "(Clone)" name.
        Instance.world.name = "World";
        Instance.startCamera.enabled = false;
        Invoke(CameraController.SetCameraFOV); //Needs to be done after one frame or else the viewport transformation doesn't work.
        Background.Reset();
        Player.score = 0;
        Player.ClearEffects();
        ScoresHandler.Hide();
        Player.ActivateOverlay("all", false);

        gameStarted = true;
        // Restores time after EndGame or Restart set timeScale to 0.
        Time.timeScale = 1;
        UIManager.Instance.sky.worldCamera = CameraController.Instance.cam;
        // Marks the start of the run, so EndGame can compute how long it lasted.
        timeGameStarted = Time.time;
    }

    public static void EndGame(string message = "")
    {
        Debug.Log("Ending game");
        UIManager.ToggleGroup(UIManager.Instance.gameOverScreen, true, true);
        UIManager.ToggleGroup(UIManager.Instance.gameOverMain, true, true);
        UIManager.Instance.gameOverText.text = message;
        UIManager.Instance.gameOverScore.text = "Score: " + Player.score;
        // The entry uses the player's x position as the distance and the seconds since StartGame
        // as the time, and leaves the name empty.
        ScoresHandler.AddScoreToActive(new ScoresHandler.Score 
            { score = Player.score, name = "", distanceTravelled = Player.Instance.transform.position.x, time = Time.time - timeGameStarted });
        gameStarted = false;
        // A timeScale of 0 stops all deltaTime-scaled movement until StartGame sets it back to 1.
        Time.timeScale = 0;
    }
    public static void Pause(bool pause)
    {
        Time.timeScale = pause ? 0 : 1;
        gamePaused = pause;
    }
    public static void Restart()
    {
        gameStarted = false;
        Time.timeScale = 0;
        Destroy(Instance.world.gameObject);
        // Nulling world right after the destroy keeps GoodToGo false until StartGame creates the
        // new world.
        Instance.world = null;
        Instance.startCamera.enabled = true;
        InfoUI.ClearIndicators();
        StartGame();
    }

    public static void Quit()
    {
        ScoresHandler.SaveScores();
        Application.Quit();
    }

}
