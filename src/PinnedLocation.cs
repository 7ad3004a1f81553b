/*
 * Follows the player along x each physics step once the game has started. After the player dies it
 * glides back: velocity starts at -35 and rises by 1 per step. It stops once the velocity turns
 * positive, which is step 37 at 1, then rests and resets the velocity. Coins and wooden boxes it
 * touches are hidden.
 */
using UnityEngine;

public class PinnedLocation : MonoBehaviour
{
    public Rigidbody rb;
    bool isDead = true;
    float velocity = -35;
    public PlayerController pc;

    // Use this for initialization
    void Start()
    {
    }

    void FixedUpdate()
    {
        if (!GameController.GAME_STARTED)
        {
            return;
        }
        if (!pc.isDead)
        {
            // While the player is alive, isDead is re-armed so the glide-back runs once per death.
            isDead = true;
            rb.velocity = new Vector3(pc.moveSpeed, 0, 0);
        }
        else if (isDead)
        {
            rb.velocity = new Vector3(velocity, 0, 0);
            velocity += 1f;
            if (rb.velocity.x > 0)
            {
                isDead = false;
            }
        }
        else
        {
            rb.velocity = Vector3.zero;
            velocity = -35;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Coin-2") || other.CompareTag("WoodenBox"))
        {
            other.gameObject.SetActive(false);
        }
    }
}
