/*
 * Pause menu whose buttons dispatch by string name; each choice hides the menu before resuming,
 * restarting or opening settings, and Active reports whether it currently accepts input.
 */
using UnityEngine;

public class EscapeMenu : MonoBehaviour
{
    static EscapeMenu instance;
    public static EscapeMenu Instance
    {
        get
        {
            if (instance == null)
                instance = GameObject.Find("UI/EscapeMenu").GetComponent<EscapeMenu>();
            return instance;
        }
    }

    /// <summary>
    /// Fetched on every access rather than cached.
    /// </summary>
    public CanvasGroup Grp => GetComponent<CanvasGroup>();

    public static bool Active => Instance.Grp.interactable;

    public void OnButtonPress(string button)
    {
        switch (button)
        {
            case "continue":
                UIManager.ToggleGroup(Grp, false, false);
                GameController.Pause(false);
                break;
            case "restart":
                UIManager.ToggleGroup(Grp, false, false);
                GameController.Pause(false);
                GameController.Restart();
                break;
            case "settings":
                // Passing true makes the settings screen reopen this menu when it is hidden.
                SettingsHandler.Display(true);
                UIManager.ToggleGroup(Grp, false, false);
                break;
            case "quit":
                GameController.Quit();
                break;
            // Unknown button names do nothing.
            default:
                break;
        }
    }
}
