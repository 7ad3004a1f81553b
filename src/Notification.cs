/*
 * Slide-in banner used as a singleton. Only the first instance registers itself and hides at
 * start. ShowMessage restores both background images to full alpha, fills in the text, slides the
 * banner right until x reaches -400, holds for one second, then slides it back to -700. If a call
 * arrives while a banner is showing, it only swaps the visible text.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Notification : MonoBehaviour
{
    public static Notification Instance { get; set; }

    bool isShowing;

    // Use this for initialization
    void Start()
    {
        if (Instance == null)
        {
            Instance = this;
            gameObject.SetActive(false);
        }
    }

    public IEnumerator ShowMessage(string message)
    {
        if (!isShowing)
        {
            isShowing = true;
            transform.GetChild(0).GetComponent<Image>().CrossFadeAlpha(1, 0, true);
            transform.GetChild(1).GetComponent<Image>().CrossFadeAlpha(1, 0, true);
            gameObject.SetActive(true);
            TextMeshProUGUI mess = transform.gameObject.GetComponentInChildren<TextMeshProUGUI>();
            mess.text = message;
            // Moves 20 units per frame, so going from -700 to -400 takes 15 frames.
            while (transform.localPosition.x < -400)
            {
                transform.localPosition += new Vector3(20f, 0, 0);
                yield return null;
            }
            yield return new WaitForSeconds(1f);
            while (transform.localPosition.x > -700)
            {
                transform.localPosition += new Vector3(-20f, 0, 0);
                yield return null;
            }
            // The flag clears only after the slide-out, so messages sent earlier just overwrite
            // the text.
            isShowing = false;
        }
        else
        {
            TextMeshProUGUI mess = transform.gameObject.GetComponentInChildren<TextMeshProUGUI>();
            mess.text = message;
        }
    }
}
