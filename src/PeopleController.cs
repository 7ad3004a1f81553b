/*
 * Pedestrian object that is reused by re-enabling it. Awake caches the player from
 * Prefab.Instance. OnEnable resets the pose and physics, then starts Move, which walks the person
 * along z each fixed step while they are near the player. A hit from a player-tagged collider
 * marks the person dead, ends the walk loop, frees all constraints and knocks them away with an
 * impulse.
 */
using System.Collections;
using UnityEngine;

public class PeopleController : MonoBehaviour
{
    public Rigidbody rb;
    public BoxCollider bc;
    Transform player;
    PlayerController pc;
    private float vel = 3f;
    int dir = 1, lane;
    bool check = false, isDead;
    WaitForFixedUpdate fixedUpdate = new WaitForFixedUpdate();
    Transform _transform;

    void Awake()
    {
        _transform = transform;
        player = Prefab.Instance.player;
        pc = Prefab.Instance.pc;
    }

    void OnEnable()
    {
        // Skips the reset and walking if the references are missing.
        if (rb == null || player == null || gameObject == null)
        {
            return;
        }
        // Resets the state left over from a previous use, including a knocked-away pose.
        _transform.localPosition = new Vector3(0f, 1.51f, -13.21f);
        _transform.localEulerAngles = new Vector3(0, 0, 0);
        rb.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotation;
        rb.velocity = new Vector3(0, 0, 0);
        rb.angularVelocity = new Vector3(0, 0, 0);
        rb.isKinematic = false;
        isDead = false;
        StartCoroutine(Move());
        check = false;
    }

    IEnumerator Static()
    {
        float distance;
        while (true)
        {
            // Disables this person's collider while the player is invincible, so the player passes
            // through.
            distance = _transform.position.x - player.localPosition.x + 17;
            if (pc.invinsible)
            {
                bc.enabled = false;
            }
            else
            {
                bc.enabled = true;
            }
            yield return null;
        }
    }

    void Moving()
    {
        // Offset distance. Example: person x 100 and player x 70 give 47, which is at most 50, so
        // the person steps 0.12 along z.
        float distance = _transform.position.x - player.localPosition.x + 17;
        if (distance <= 50)
        {
            _transform.localPosition += new Vector3(0, 0, 0.12f);
        }
    }

    IEnumerator Move()
    {
        // Once isDead is set, the loop ends after the current step.
        while (!isDead)
        {
            Moving();
            yield return fixedUpdate;
        }
    }

    void SetDead()
    {
        check = true;
    }

    void SetDead2()
    {
        rb.angularVelocity = rb.velocity = new Vector3(0, 0, 0);
        rb.isKinematic = true;
    }

    void OnCollisionEnter(Collision other)
    {
        if (isDead)
        {
            return;
        }
        if (other.gameObject.CompareTag("LeftPlayer") || other.gameObject.CompareTag("RightPlayer"))
        {
            isDead = true;
            rb.velocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;
            rb.constraints = RigidbodyConstraints.None;
            // The integer Range(-5, 5) gives -5 to 4. Each RandomRange(-1, 1) gives -1 or 0,
            // halved to an offset of -0.5 or 0, which adds some spin.
            rb.AddForceAtPosition(new Vector3(30f, 20f, Random.Range(-5, 5)), transform.position + new Vector3(Random.RandomRange(-1, 1) / 2f, Random.RandomRange(-1, 1) / 2f, Random.RandomRange(-1, 1) / 2f), ForceMode.Impulse);
        }
    }
}
