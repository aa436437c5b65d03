/*
 * One row of the score table, filled from a ScoresHandler.Score and forwarding name submissions to
 * the ScoresHandler singleton.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ScoreLine : MonoBehaviour
{
    public ScoresHandler.Score baseScore;
    public TextMeshProUGUI nameField;
    public TextMeshProUGUI score;
    public TextMeshProUGUI distance;
    public TextMeshProUGUI time;

    public GameObject nameEntryField;

    public void SetScore(ScoresHandler.Score s)
    {
        baseScore = s;

        nameField.text = baseScore.name;
        score.text = baseScore.score.ToString();
        distance.text = InfoUI.FormatNumber(baseScore.distanceTravelled);
        time.text = InfoUI.FormatTime(baseScore.time);

        // Only a new score shows the name entry field and enables the row's Image.
        nameEntryField.SetActive(baseScore.isNew);
        GetComponent<Image>().enabled = baseScore.isNew;
    }

    public void SubmitName(string name)
    {
        ScoresHandler.Instance.SubmitName(name);
    }
}
