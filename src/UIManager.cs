/*
 * Central UI singleton holding the main canvas groups, a shared ToggleGroup helper used by other
 * menus, and the start and game over menu button dispatch.
 */
using UnityEngine;
using TMPro;

public class UIManager : MonoBehaviour
{
    static UIManager instance;
    public static UIManager Instance
    {
        get
        {
            if (instance == null)
                instance = GameObject.Find("UI").GetComponent<UIManager>();
            return instance;
        }
    }

    public CanvasGroup startMenu;
    public CanvasGroup gameOverScreen;
    public CanvasGroup gameOverMain;
    public TextMeshProUGUI gameOverScore;
    public TextMeshProUGUI gameOverText;
    public Canvas sky;

    public static void ToggleGroup(CanvasGroup grp, bool alpha, bool interactable)
    {
        grp.alpha = alpha ? 1 : 0;
        grp.interactable = interactable;
        // Raycast blocking follows interactable, so a non-interactive group lets clicks pass to
        // whatever is beneath.
        grp.blocksRaycasts = interactable;
    }

    /// <summary>
    /// True only while alpha is exactly 1, as ToggleGroup sets it.
    /// </summary>
    public static bool startMenuOpen => Instance.startMenu.alpha == 1;
    public static void CloseStartMenu()
    {
        ToggleGroup(Instance.startMenu, false, false);
    }

    public void OnButtonPress(string button)
    {
        switch (button)
        {
            case "scores":
                ScoresHandler.Display();
                break;
            case "restart":
                ToggleGroup(gameOverScreen, false, false);
                GameController.Restart();
                break;
            case "settings":
                // False means hiding settings will not reopen the escape menu.
                SettingsHandler.Display(false);
                break;
            case "quit":
                GameController.Quit();
                break;
            default:
                break;
        }
    }
}
