/*
 * Slides this panel right by 9 local units per frame until its x is -15 or more. After a
 * five-second pause it slides back left by 10 units per frame until x is -700 or less.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShowBest : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    public IEnumerator ShowPanel()
    {
        yield return null;
        while (gameObject.transform.localPosition.x < -15)
        {
            gameObject.transform.localPosition += new Vector3(9, 0, 0);
            yield return null;
        }
        // Hiding starts only after the slide-in loop ends, so one call to ShowPanel runs the whole
        // show-then-hide cycle.
        StartCoroutine(HidePanel());
    }
    IEnumerator HidePanel()
    {
        yield return new WaitForSeconds(5);
        while (gameObject.transform.localPosition.x > -700)
        {
            gameObject.transform.localPosition += new Vector3(-10, 0, 0);
            yield return null;
        }
    }
}
