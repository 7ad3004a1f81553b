/*
 * Places a marker at the saved top distance for a game mode, labelled "Top <distance>M".
 */
using UnityEngine;
using TMPro;

public class TopDistance : MonoBehaviour
{
    public TextMeshPro top;
    public AudioSource audioCrowd;
    // Start is called before the first frame update
    void Start()
    {
        UpdateTop(PlayerPrefs.GetInt("Mode", 0));
    }

    public void UpdateTop(int mode)
    {
        // The key is "Top" plus the mode number; mode 2, for example, reads Top2. The marker then
        // moves to an x equal to that distance.
        int distance = PlayerPrefs.GetInt("Top" + mode, 0);
        // Mode 5 also switches off the crowd audio.
        if (mode == 5)
        {
            audioCrowd.enabled = false;
        }
        // A distance of 0 hides the marker, though its text and position are still set.
        if (distance == 0)
        {
            gameObject.active = false;
            top.text = "Top " + distance + "M";
            transform.position = new Vector3(distance, 0, 0);
        }
        else
        {
            gameObject.active = true;
            top.text = "Top " + distance + "M";
            transform.position = new Vector3(distance, 0, 0);
        }

    }
}
