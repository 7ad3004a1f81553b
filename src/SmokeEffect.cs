/*
 * Spawns smoke puffs at this object's position in a five-step cycle. Each step has its own offset,
 * starting scale and target scale for TweenScale. After an initial wait of generatingTime seconds,
 * Update spawns one puff per step and then waits 0.02 to 0.04 seconds before the next.
 */
using UnityEngine;

public class SmokeEffect : MonoBehaviour
{
    public GameObject smoke;

    private float time;
    private int turn;

    [SerializeField]
    private float generatingTime = 1;
    // Start is called before the first frame update
    void Start()
    {
        // Integer Random.Range excludes its upper bound, so the cycle starts at a step from 0 to
        // 4.
        turn = Random.Range(0, 5);
        time = generatingTime;
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing spawns until the countdown reaches zero or below.
        if (time > 0)
        {
            time -= Time.deltaTime;
            return;
        }

        if (turn == 0)
        {
            GameObject puff = Instantiate(smoke, transform.position + new Vector3(0, -0.5f, 0.8f), Quaternion.identity);
            puff.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            // The puff starts at scale 0.1 and is handed to TweenScale with a target scale of 0.6.
            TweenScale.Begin(puff, 0.6f, new Vector3(0.6f, 0.6f, 0.6f));
            time = 0.04f;
        }
        else if (turn == 1)
        {
            GameObject puff = Instantiate(smoke, transform.position + new Vector3(0, -0.2f, 0f), Quaternion.identity);
            puff.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
            TweenScale.Begin(puff, 0.6f, new Vector3(0.7f, 0.7f, 0.7f));
            time = 0.03f;
        }
        else if (turn == 2)
        {
            GameObject puff = Instantiate(smoke, transform.position + new Vector3(0, -0.4f, -0.5f), Quaternion.identity);
            puff.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
            TweenScale.Begin(puff, 0.6f, new Vector3(0.5f, 0.5f, 0.5f));
            time = 0.04f;
        }
        else if (turn == 3)
        {
            GameObject puff = Instantiate(smoke, transform.position + new Vector3(0, -0.5f, 0.8f), Quaternion.identity);
            puff.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
            TweenScale.Begin(puff, 0.6f, new Vector3(0.6f, 0.6f, 0.6f));
            time = 0.02f;
        }
        else if (turn == 4)
        {
            GameObject puff = Instantiate(smoke, transform.position + new Vector3(0, -0.2f, 0f), Quaternion.identity);
            puff.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
            TweenScale.Begin(puff, 0.6f, new Vector3(0.7f, 0.7f, 0.7f));
            time = 0.02f;
        }
        turn++;
        // After step 4 the cycle wraps back to step 0, with a 0.02 s gap either way.
        if (turn == 5) { time = 0.02f; turn = 0; }
    }
}
