/*
 * On each enable it reads the stored coin count. Below 500 it enables the add-coin tween;
 * otherwise it resets that object to a fixed scale and stops the tween. Check then runs half a
 * second later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class OnEnableMenu : MonoBehaviour {
    public TweenScale addCoin_ts;
    public GameObject freeGift_Btn;

    // Use this for initialization
    void Start () {
		
	}

    private void OnEnable()
    {
        int coin = PlayerPrefs.GetInt("Coin");
        string mess = coin + string.Empty;
        if (coin < 500)
        {
            addCoin_ts.enabled = true;
        }
        else
        {
            // Resets the scale because the tween may have left it at another size.
            addCoin_ts.gameObject.transform.localScale = new Vector3(0.1104094f, 0.1104094f, 0.1104094f);
            addCoin_ts.enabled = false;
        }
        StartCoroutine(Check());
    }

    IEnumerator Check()
    {
        yield return new WaitForSeconds(0.5f);
        if (freeGift_Btn.active)
        { 
        }
    }
}
