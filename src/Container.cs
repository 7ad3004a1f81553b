/*
 * Slides a UI container vertically so that entry index lines up, moving 40 units per frame toward
 * y = index * -234 + 200.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Container : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public IEnumerator ToPosition(int index)
	{
        int pos = index * -234 + 200;
        // Index 2 targets y -268; the slide stops on the first step that reaches or passes the
        // target, so it can overshoot by less than 40.
        if (transform.localPosition.y > pos)
        {
            while (transform.localPosition.y > pos)
            {
                transform.localPosition += new Vector3(0, -40, 0);
                yield return null;
            }
        }
        else
        if (transform.localPosition.y < pos)
        {
            while (transform.localPosition.y < pos)
            {
                transform.localPosition += new Vector3(0, 40, 0);
                yield return null;
            }
        }

        yield return null;
    }
}
