/*
 * Settings screen that loads and saves audio volume through PlayerPrefs and remembers whether it
 * was opened from the escape menu so hiding it can return there. InitPrefs applies the stored
 * volume on Start and ChangeVolume stores each new value.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsHandler : MonoBehaviour
{
    static SettingsHandler instance;
    public static SettingsHandler Instance
    {
        get
        {
            if (instance == null)
                instance = GameObject.Find("UI/Settings").GetComponent<SettingsHandler>();
            return instance;
        }
    }

    static CanvasGroup Grp => Instance.GetComponent<CanvasGroup>();

    static bool fromEscapeMenu;

    [SerializeField] Slider volumeSlider;
    [SerializeField] Toggle forcedAspectCheckbox;

    private void Start()
    {
        InitPrefs();
    }
    public static void Display(bool fromEscape)
    {
        UIManager.ToggleGroup(Grp, true, true);

        fromEscapeMenu = fromEscape;
    }
    public void Hide()
    {
        UIManager.ToggleGroup(Grp, false, false);

        if (fromEscapeMenu)
            UIManager.ToggleGroup(EscapeMenu.Instance.Grp, true, true);
    }

    public void InitPrefs()
    {
        // Defaults to 0.5 when no volume has been saved.
        float volume = PlayerPrefs.HasKey("Volume") ? PlayerPrefs.GetFloat("Volume") : 0.5f;

        AudioListener.volume = volume;
        volumeSlider.value = volume;
    }
    public void ChangeVolume(float value)
    {
        AudioListener.volume = value;
        PlayerPrefs.SetFloat("Volume", value);
        // Written out on each change.
        PlayerPrefs.Save();
    }
}
