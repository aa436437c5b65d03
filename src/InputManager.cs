/*
 * Polls the keyboard every frame. Holding Space during a run sets the floor manager's sloping
 * flag, and pressing Space on the start menu closes the menu and starts a game. OnEscape toggles
 * the escape menu and the pause to match, but does nothing while the start menu is open.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class InputManager : MonoBehaviour
{
    private static InputManager instance;
    public static InputManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = GameObject.Find("UI").GetComponent<InputManager>();
            }
            return instance;
        }
    }

    // Update is called once per frame
    private void Update()
    {
        if (GameController.gameStarted)
        {
            FloorManager.sloping = Keyboard.current[Key.Space].isPressed;
        }
        if (UIManager.startMenuOpen && Keyboard.current[Key.Space].isPressed)
        {
            UIManager.CloseStartMenu();
            GameController.StartGame();
        }
    }
    void OnEscape()
    {
        if (UIManager.startMenuOpen)
        {
            return;
        }
        UIManager.ToggleGroup(EscapeMenu.Instance.Grp, !EscapeMenu.Active, !EscapeMenu.Active);
        GameController.Pause(EscapeMenu.Active);
    }
}
