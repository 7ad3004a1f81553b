/*
 * Drives a speedometer display. UpdateSpeed steps currentSpeed by one unit per frame toward the
 * target speed, rewriting the km/h text each step. It turns the needle -2 degrees in z per unit of
 * increase and +2 per unit of decrease. Start animates the dial from 0 up to the player's
 * moveSpeed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class SpeedClock : MonoBehaviour
{
    public Transform handle;
    public TextMeshProUGUI speedText;
    public PlayerController pc;

    private int currentSpeed;
    // Start is called before the first frame update
    void Start()
    {
        // Replaces any needle assigned in the Inspector with this object's second child.
        handle = transform.GetChild(1);
        StartCoroutine(UpdateSpeed((int)pc.moveSpeed));
    }

    public IEnumerator UpdateSpeed(int speed)
    {

        if (currentSpeed > speed)
        {
            while (currentSpeed > speed)
            {
                currentSpeed -= 1;
                speedText.text = currentSpeed + " km/h";
                // For example, going from 60 to 50 takes 10 frames and turns the needle 20
                // degrees.
                handle.eulerAngles += new Vector3(0, 0, 2);
                yield return null;

            }
        }
        else if (currentSpeed < speed)
        {
            while (currentSpeed < speed)
            {
                currentSpeed += 1;
                speedText.text = currentSpeed + " km/h";
                handle.eulerAngles += new Vector3(0, 0, -2);
                yield return null;
            }
        }
        currentSpeed = speed;
    }
}
