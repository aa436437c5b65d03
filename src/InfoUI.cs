/*
 * Shows live run statistics on the HUD and manages a row of upcoming-item indicators. Once
 * GameController.GoodToGo is true, each frame rewrites every text field from the static Player and
 * FloorManager state. The formatting is done by FormatNumber and FormatTime, which other classes
 * can also call. ClearIndicators removes all the indicators together.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InfoUI : MonoBehaviour
{
    static InfoUI instance;
    /// <summary>
    /// Looks up the component on the UI/Info object the first time it is needed, so the static
    /// methods work without an assigned reference.
    /// </summary>
    public static InfoUI Instance
    {
        get
        {
            if (instance == null)
                instance = GameObject.Find("UI/Info").GetComponent<InfoUI>();
            return instance;
        }
    }

    [SerializeField] TextMeshProUGUI scoreField;
    [SerializeField] TextMeshProUGUI speedField;
    [SerializeField] TextMeshProUGUI altitudeField;
    [SerializeField] TextMeshProUGUI timeField;
    [SerializeField] TextMeshProUGUI distanceField;
    [SerializeField] TextMeshProUGUI angleField;
    [SerializeField] TextMeshProUGUI scoreMultField;

    [SerializeField] Image sunbeam;
    [SerializeField] Transform indicatorPanel;
    [SerializeField] GameObject indicatorPrefab;

    private void Update()
    {
        if (GameController.GoodToGo)
            UpdateStats();
    }

    void UpdateStats()
    {
        scoreField.text = Player.score.ToString();

        speedField.text = FormatNumber(Player.ActualSpeed) + " h/s";
        altitudeField.text = FormatNumber(Player.Altitude);
        timeField.text = FormatTime(Time.time - GameController.timeGameStarted);
        distanceField.text = FormatNumber(Player.Instance.transform.position.x);
        angleField.text = FormatNumber(Player.Instance.currentFloor.Angle) + "°/" + FormatNumber(FloorManager.Instance.currentAngle) + "°";
        scoreMultField.text = "x" + FormatNumber(Player.Instance.ScoreMult);
    }

    void Sunbeam()
    {
        Instance.sunbeam.enabled = true;
    }

    /// <summary>
    /// Formats with two decimals, then keeps only the part before the point, so it rounds rather
    /// than truncates: 12.999 becomes "13.00" and then "13".
    /// </summary>
    public static string FormatNumber(float num) => num.ToString("F").Split('.')[0];
    public static string FormatTime(float time)
    {
        // Rounds up to whole seconds, then splits them: 3725.2 gives t=3726, s=6, m=2, h=1, shown
        // as "1:02:06"; 65 shows as "01:05" with no hour part.
        int t = Mathf.CeilToInt(time);
        int s = t % 60;
        t = (t - s) / 60;
        int m = t % 60;
        t = (t - m) / 60;
        int h = t;

        string f1 = h > 0 ? $"{h}:" : "";
        string f2 = m < 10 ? $"0{m}:" : $"{m}:";
        string f3 = s < 10 ? $"0{s}" : $"{s}";

        return $"{f1}{f2}{f3}";
    }

    #region UpcomingIconies
    public static void CreateUpcomingIcon(Interactable i)
    {
        GameObject iObj = Instantiate(Instance.indicatorPrefab, Instance.indicatorPanel);
        iObj.GetComponent<Indicator>().Init(i);
    }

    public static void ClearIndicators()
    {
        Indicator[] ids = Instance.indicatorPanel.GetComponentsInChildren<Indicator>();
        for (int i = 0; i < ids.Length; i++)
        {
            // Destroys from the last indicator back to the first.
            Destroy(ids[ids.Length - (i + 1)].gameObject);
        }
    }
    #endregion
}
