/*
 * Keeps a top-ten high-score table, stored as JSON inside a zip archive in the persistent data
 * folder, and builds the score screen from it. Start loads the saved table, or built-in defaults,
 * into the static activeScoreData. AddScoreToActive inserts a finished run and saves at once.
 * Display rebuilds the rows and remembers the row of the score flagged isNew, so SubmitName can
 * name it and save again.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using TMPro;
using UnityEngine;

public class ScoresHandler : MonoBehaviour
{

    static ScoresHandler instance;
    public static ScoresHandler Instance
    {
        get
        {
            if (instance == null)
                instance = GameObject.Find("UI/Scores").GetComponent<ScoresHandler>();
            return instance;
        }
    }

    static CanvasGroup Grp => Instance.GetComponent<CanvasGroup>();

    static ScoreSave activeScoreData;

    static Score newScore;

    [SerializeField] GameObject scoreLinePrefab;
    [SerializeField] Transform scoreLineContainer;
    private void Start()
    {
        LoadScores();
    }

    static ScoreLine newScoreLine;
    static string DataPath => Application.persistentDataPath + "/scores.dat";

    public static void AddScoreToActive(Score score)
    {
        // A previous new score that never got a name through SubmitName loses its flag and keeps
        // an empty name.
        if (newScore != null && newScore.isNew)
        {
            newScore.isNew = false;
            newScore.name = "";
        }

        // Sorting highest first puts the lowest kept score at index 9, which the check below
        // relies on.
        SortActive();

        bool success = false;
        if (activeScoreData.entries.Count < ScoreSave.listLength)
        {
            activeScoreData.entries.Add(score);
            success = true;
        }
        else if (score.score >= activeScoreData.entries[9].score)
        {
            // A full list only admits a score at least equal to the lowest, so a tie replaces it.
            // The new entry is appended unsorted and finds its place at the next SortActive.
            activeScoreData.entries.RemoveAt(9);
            activeScoreData.entries.Add(score);
            success = true;
        }

        if (success)
        {
            // Only an admitted score is flagged, so Display can find its row for name entry. The
            // file is saved either way.
            score.isNew = true;
            newScore = score;
        }

        SaveScores();
    }

    public void SubmitName(string name)
    {
        // Changes nothing when Display found no new score or a name was already submitted, but
        // still saves.
        if (newScoreLine != null)
        {
            newScoreLine.baseScore.name = name;
            newScoreLine.nameField.text = name;

            newScoreLine.nameEntryField.SetActive(false);
            newScoreLine.baseScore.isNew = false;

            newScoreLine = null;
        }
        SaveScores();
    }

    static void SortActive()
    {
        activeScoreData.entries.Sort((x, y) => Mathf.RoundToInt(y.score - x.score));
    }

    public static void Display()
    {
        // The results include the container's own Transform, which is skipped so only the old rows
        // are destroyed.
        Transform[] trs = Instance.scoreLineContainer.GetComponentsInChildren<Transform>();
        for (int i = 0; i < trs.Length; i++)
        {
            if (trs[i] != Instance.scoreLineContainer.transform)
                Destroy(trs[i].gameObject);
        }

        SortActive();

        //header
        Instantiate(Instance.scoreLinePrefab, Instance.scoreLineContainer);

        // One row per entry follows the header row created above. The isNew row is kept for
        // SubmitName.
        for (int i = 0; i < ScoreSave.listLength; i++)
        {
            Score score = activeScoreData.entries[i];

            ScoreLine sl = Instantiate(Instance.scoreLinePrefab, Instance.scoreLineContainer).GetComponent<ScoreLine>();
            sl.SetScore(score);

            if (score.isNew)
                newScoreLine = sl;
        }

        UIManager.ToggleGroup(Grp, true, true);
    }
    public static void Hide()
    {
        UIManager.ToggleGroup(Grp, false, false);
    }

    public static void LoadScores()
    {
        if (!SaveExists())
        {
            activeScoreData = CreateDefaultScores();
            return;
        }

        string data = ReadSave();
        activeScoreData = JsonUtility.FromJson<ScoreSave>(data);

        // isNew is serialized, so saved flags are cleared to keep an old score from being offered
        // for name entry.
        foreach (Score score in activeScoreData.entries)
            score.isNew = false;
    }

    public static bool SaveExists()
    {
        // OpenOrCreate creates the file when it is missing, so the result depends only on whether
        // a scores.json entry exists.
        using (FileStream zipToOpen = new(DataPath, FileMode.OpenOrCreate))
        {
            using (ZipArchive archive = new(zipToOpen, ZipArchiveMode.Update))
            {
                if (archive.GetEntry("scores.json") != null)
                    return true;
            }
        }

        return false;
    }

    static string ReadSave()
    {
        using (FileStream zipToOpen = new(DataPath, FileMode.OpenOrCreate))
        {
            using (ZipArchive archive = new ZipArchive(zipToOpen, ZipArchiveMode.Update))
            {
                ZipArchiveEntry entry = archive.GetEntry("scores.json");
                if (entry != null)
                {
                    using (StreamReader reader = new(entry.Open()))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
        }
        return "";
    }

    public static void SaveScores()
    {
        WriteSave(activeScoreData);
    }

    static void WriteSave(ScoreSave scoreSave)
    {
        string data = JsonUtility.ToJson(scoreSave);

        using (FileStream zipToOpen = new(DataPath, FileMode.OpenOrCreate))
        {
            using (ZipArchive archive = new(zipToOpen, ZipArchiveMode.Update))
            {
                ZipArchiveEntry entry = archive.GetEntry("scores.json");
                if (entry != null)
                {
                    // Deleting first keeps a single scores.json, since CreateEntry would add a
                    // second entry with the same name.
                    entry.Delete();
                }
                entry = archive.CreateEntry("scores.json");
                using (StreamWriter writer = new(entry.Open()))
                {
                    writer.Write(data);
                }
            }
        }
    }

    static ScoreSave CreateDefaultScores()
    {
        ScoreSave defaultScores = new();

        Score s1 = new()
        {
            name = "Button Mash",
            score = 99999999,
            distanceTravelled = 1000000,
            time = 1200
        };
        defaultScores.entries = new();
        defaultScores.entries.Add(s1);

        Score s4 = new()
        {
            name = "Hoof Runner",
            score = 5680209,
            distanceTravelled = 65307,
            time = 833
        };
        defaultScores.entries.Add(s4);

        Score s2 = new()
        {
            name = "Anonfilly",
            score = -1337,
            distanceTravelled = 0,
            time = 35
        };
        defaultScores.entries.Add(s2);

        Score s3 = new()
        {
            name = "-----",
            score = 0
        };

        // Indices 3 to 9 all reference the same placeholder Score object.
        for (int i = 3; i < ScoreSave.listLength; i++)
        {
            defaultScores.entries.Add(s3);
        }

        return defaultScores;
    }

    [System.Serializable]
    class ScoreSave
    {
        public const int listLength = 10;
        public List<Score> entries;
    }

    [System.Serializable]
    public class Score
    {
        public string name;
        public int score;
        public float distanceTravelled;
        public float time;

        /// <summary>
        /// Marks the score awaiting a name. It is saved with the others and reset on load.
        /// </summary>
        public bool isNew;
    }
}
