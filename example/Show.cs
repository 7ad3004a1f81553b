using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// The screen as text: every visible text with its object's name, the fps label, and what lies on
/// the road ahead of each car.
/// </summary>
public static class Show
{
    static readonly HashSet<string> RoadTags = new HashSet<string>
    {
        "Block", "Gas", "Coin-2", "Coin-5", "WoodenBox", "NitroGreen", "NitroYellow", "NitroRed", "SlowDown"
    };

    public static IEnumerable<string> Lines()
    {
        yield return "--- " + Time.time.ToString("0.00") + " s";
        foreach (var t in Host.FindAll<TMP_Text>().Where(Visible))
            yield return "[" + t.gameObject.name + "] " + t.text.Replace("\n", " ");
        foreach (var l in Host.GuiLabels) yield return "[fps] " + l;
        foreach (bool left in new[] { true, false })
        {
            var car = Car(left);
            if (car == null) continue;
            var ahead = Ahead(left).Select(a => a.tag + " lane " + a.lane + " at " + a.metres + "m");
            yield return (left ? "left" : "right") + " car, lane " + Lane(car.position.z) + ": " + string.Join(", ", ahead);
        }
    }

    // A UI text shows while active and on screen (the result screen moves the HUD far aside).
    static bool Visible(TMP_Text t) =>
        t.gameObject.activeInHierarchy && t.enabled && t.text.Length > 0
        && (t is TextMeshPro || Mathf.Abs(t.transform.position.x) < 5000);

    public static Transform Car(bool left) => GameObject.FindWithTag(left ? "LeftPlayer" : "RightPlayer")?.transform;

    static int Lane(float z)
    {
        int best = 0;
        foreach (int l in SceneBuilder.Lanes.Append(0))
            if (Mathf.Abs(z - l) < Mathf.Abs(z - best)) best = l;
        return best;
    }

    // What lies ahead of a car on its side of the road, nearest first: tag, lane and metres.
    public static List<(string tag, int lane, int metres)> Ahead(bool left, float range = 150)
    {
        var car = Car(left);
        var found = new List<(string, int, int)>();
        if (car == null) return found;
        foreach (var c in Host.FindAll<Collider>())
        {
            if (!c.enabled || !c.gameObject.activeInHierarchy || !RoadTags.Contains(c.tag)) continue;
            float dx = c.transform.position.x - car.position.x;
            int lane = Lane(c.transform.position.z);
            if (dx < -3 || dx > range || (left ? lane < 0 : lane > 0)) continue;
            if (c.tag != "Block" && (lane == 0)) continue;
            found.Add((c.tag, lane, (int)dx));
        }
        return found.OrderBy(f => f.Item3).ToList();
    }
}
