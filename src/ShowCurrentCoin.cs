/*
 * Shows a coin count in a panel that drops into view and then rises back out. UpdateCoin starts
 * the drop only when the panel is not already showing; otherwise it just rewrites the text.
 * isShowing is set in UpdateCoin and cleared only at the end of HidePanel, so repeated calls
 * during a show do not stack coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class ShowCurrentCoin : MonoBehaviour
{
    public TextMeshProUGUI currentCoin;
    public static ShowCurrentCoin Instance { get; set; }
    private bool isShowing;
    // Start is called before the first frame update
    void Start()
    {
        // The first instance to start becomes the shared Instance, and later ones leave it
        // unchanged.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public void UpdateCoin(int coin)
    {
        if (!isShowing)
        {
            isShowing = true;
            StartCoroutine(ShowPanel(coin));
        }
        else
        {
            currentCoin.text = "" + coin;
        }
    }

    public IEnumerator ShowPanel(int coin)
    {
        currentCoin.text = "" + coin;
        // Moves down 9 units per frame until y is 721 or lower. From y 870 this takes 17 frames
        // and ends at 717, and HidePanel later brings it back to exactly 870.
        while (gameObject.transform.localPosition.y > 721)
        {
            gameObject.transform.localPosition += new Vector3(0, -9, 0);
            yield return null;
        }
        StartCoroutine(HidePanel());
    }
    public IEnumerator HidePanel()
    {
        yield return new WaitForSeconds(2);
        while (gameObject.transform.localPosition.y < 870)
        {
            gameObject.transform.localPosition += new Vector3(0, 9, 0);
            yield return null;
        }
        isShowing = false;
    }
}
