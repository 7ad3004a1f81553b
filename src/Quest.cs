/*
 * Keeps a small set of quests drawn from a fixed table. At start it restores them from
 * PlayerPrefs, or draws new ones when nothing is saved, and it writes them back after each change.
 * quests holds every current pick, finished or not, and feeds the text slots in order;
 * currentQuests holds only the unfinished ones that CheckQuest and SetFinished search. Each quest
 * lives under its own key, Quest plus its id, and the key Quests lists the ids in order.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// A few quests are current at a time. GameController.ShowResult moves their counters on after each
/// run; progress and finished quests are kept in PlayerPrefs across launches.
/// </summary>
public class Quest : MonoBehaviour
{
    public static Quest Instance { get; set; }

    [System.Serializable]
    public class Q
    {
        public int id;
        public string discription;
        public int km;
        public int time;
        public int coin;
        public int resurectTime;
        public bool finished;
    }

    /// <summary>
    /// One quest a line, by id: description|km|time|coin|resurectTime. ShowResult rewrites the
    /// counter inside the description, so each holds it once (quest 0 at characters 14-18, quest 14
    /// in the first 10) and no other digit that the rewrite would change.
    /// </summary>
    static readonly string[] data =
    {
        "Reach 500m in 3 runs|500|3|0|0",
        "Crash into the fire truck 3 times|0|3|0|0",
        "Pass the first milestone in Fury mode 2 times|0|2|0|0",
        "Finish a run with exactly 15 coins|0|0|15|0",
        "Continue 2 times|0|0|0|2",
        "Pass the first milestone in Dark mode 2 times|0|2|0|0",
        "Pass the first milestone in Infinity mode 3 times|0|3|0|0",
        "Reach 2000m in Infinity mode|2000|0|0|0",
        "Reach 1500m in Fury mode|1500|0|0|0",
        "Reach 1500m in Dark mode|1500|0|0|0",
        "Reach 1000m in Eye In The Sky mode|1000|0|0|0",
        "Reach 1000m in Invisible mode|1000|0|0|0",
        "Reach 800m in This Is The End mode|800|0|0|0",
        "Drive 5000m in total|5000|0|0|0",
        "Break 5 wooden boxes|0|5|0|0",
    };

    /// <summary>
    /// The number of distinct quests Reset draws; it must not exceed data.Length, which is 15, or
    /// Reset's loop cannot finish.
    /// </summary>
    const int COUNT = 3;

    public GameObject panel;
    /// <summary>
    /// One slot per quest, in the order of quests; slots beyond the quest count are blanked, and
    /// quests beyond the slots are not shown.
    /// </summary>
    public TextMeshProUGUI[] texts;

    // The current quests that are not finished yet.
    [HideInInspector]
    public List<Q> currentQuests = new List<Q>();

    /// <summary>
    /// Every current quest in saved or drawn order; Save writes exactly these.
    /// </summary>
    private List<Q> quests = new List<Q>();

    void Start()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        string saved = PlayerPrefs.GetString("Quests", string.Empty);
        // An empty value means nothing was saved yet, so Reset draws, saves and shows fresh
        // quests.
        if (saved == string.Empty)
        {
            Reset();
            return;
        }
        foreach (string id in saved.Split(','))
        {
            // A missing per-quest key falls back to the untouched data line. data[id] is evaluated
            // even when the key exists, so an id outside 0 to 14 throws. For example, the list
            // "3,7" reads the keys Quest3 and Quest7.
            Q q = Parse(int.Parse(id), PlayerPrefs.GetString("Quest" + id, data[int.Parse(id)]));
            quests.Add(q);
            if (!q.finished)
            {
                currentQuests.Add(q);
            }
        }
        ShowTexts();
    }

    static Q Parse(int id, string line)
    {
        // Fields follow the layout of data. A sixth field, which only Save writes, is the finished
        // flag, and only "1" sets it, so a raw data line parses as unfinished; "Continue 2
        // times|0|0|0|2" gives resurectTime 2.
        string[] fields = line.Split('|');
        return new Q
        {
            id = id,
            discription = fields[0],
            km = int.Parse(fields[1]),
            time = int.Parse(fields[2]),
            coin = int.Parse(fields[3]),
            resurectTime = int.Parse(fields[4]),
            finished = fields.Length > 5 && fields[5] == "1"
        };
    }

    /// <summary>
    /// Searches only unfinished quests, so a finished id or one not drawn gives null.
    /// </summary>
    public Q CheckQuest(int id)
    {
        foreach (Q q in currentQuests)
        {
            if (q.id == id)
            {
                return q;
            }
        }
        return null;
    }

    public void SetFinished(int id)
    {
        Q q = CheckQuest(id);
        // An id that is not current and unfinished is ignored, so a repeated call for one quest
        // saves only once.
        if (q == null)
        {
            return;
        }
        // The quest stays in quests, so ShowTexts lists it as done.
        q.finished = true;
        currentQuests.Remove(q);
        Save();
    }

    public void Save()
    {
        List<string> ids = new List<string>();
        foreach (Q q in quests)
        {
            ids.Add(q.id.ToString());
            // For example, a finished "Continue 2 times" is stored as "Continue 2
            // times|0|0|0|2|1".
            PlayerPrefs.SetString("Quest" + q.id, q.discription + "|" + q.km + "|" + q.time + "|" + q.coin + "|" + q.resurectTime + "|" + (q.finished ? 1 : 0));
        }
        PlayerPrefs.SetString("Quests", string.Join(",", ids));
        // Flushes PlayerPrefs to disk right away, rather than waiting for the application to quit.
        PlayerPrefs.Save();
    }

    public void Open()
    {
        ShowTexts();
        panel.SetActive(true);
    }

    /// <summary>
    /// Fresh quests, drawn at random, replace the old ones.
    /// </summary>
    public void Reset()
    {
        quests.Clear();
        currentQuests.Clear();
        while (quests.Count < COUNT)
        {
            // With int arguments the upper bound is excluded, so ids run from 0 to 14; an id
            // already picked is skipped and drawn again.
            int id = Random.Range(0, data.Length);
            if (quests.Exists(q => q.id == id))
            {
                continue;
            }
            Q quest = Parse(id, data[id]);
            quests.Add(quest);
            currentQuests.Add(quest);
        }
        Save();
        ShowTexts();
    }

    void ShowTexts()
    {
        for (int i = 0; i < texts.Length; i++)
        {
            if (i >= quests.Count)
            {
                texts[i].text = string.Empty;
            }
            else if (quests[i].finished)
            {
                // A finished quest keeps its slot and is shown with a Done prefix.
                texts[i].text = "Done: " + quests[i].discription;
            }
            else
            {
                texts[i].text = quests[i].discription;
            }
        }
    }
}
