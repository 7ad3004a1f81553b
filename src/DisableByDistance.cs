/*
 * Each time the object is enabled, a coroutine polls the Center-tagged object every frame and
 * hides this object once that object gets far enough past it along x.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DisableByDistance : MonoBehaviour
{
    Transform player;
    [SerializeField] int distance = 20;
    void Start()
    {
        player = GameObject.FindWithTag("Center").GetComponent<Transform>();
    }

    void OnEnable()
    {
        StartCoroutine(Disable());
    }

    IEnumerator Disable()
    {
        // OnEnable runs before Start on first activation, so waiting a frame lets Start assign
        // player first.
        yield return null;
        
        var playerPos = player.localPosition;
        var blockPos = transform.position;

        // With distance 20 and the block at x 0, the loop ends when the player's x exceeds 37.
        while (playerPos.x - 17 <= blockPos.x + distance)
        {
            playerPos = player.position;
            blockPos = transform.position;
            yield return null;
        }

        gameObject.SetActive(false);
    }
}
