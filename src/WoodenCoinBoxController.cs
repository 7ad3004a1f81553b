/*
 * A breakable box that a player's hit knocks forward under physics. When it then touches the road,
 * it bursts into ten coins and two particle effects. Awake creates the effect objects and a pool
 * of ten coin bodies once. OnEnable resets the box for reuse, and five seconds after bursting the
 * coins and the box deactivate.
 */
using System.Collections.Generic;
using UnityEngine;

public class WoodenCoinBoxController : MonoBehaviour
{
    public SoundManagement sm;
    public ParticleSystem ps;
    public ParticleSystem ps2;
    private GameObject blowFX;
    private GameObject coinFX;
    public GameObject coin;
    public Rigidbody rb;
    public BlockGenerator bg;

    /// <summary>
    /// Ten coin bodies created once in Awake and reused on every burst.
    /// </summary>
    private List<Rigidbody> coins;
    private bool isHit;
    public MeshRenderer mesh;
    private bool isDead;

    void Awake()
    {
        blowFX = Instantiate(ps.gameObject, transform.position, Quaternion.identity);
        coinFX = Instantiate(ps2.gameObject, transform.position, Quaternion.identity);
        blowFX.gameObject.active = coinFX.gameObject.active = false;
        coins = new List<Rigidbody>();
        int i = 10;
        while (i > 0)
        {
            i--;
            GameObject coinObject = Instantiate(coin);
            coins.Add(coinObject.GetComponent<Rigidbody>());
            coinObject.active = false;
        }
    }
    private void OnEnable()
    {
        mesh.enabled = true;
        // Clears the hit and dead flags so a reused box can be hit again.
        blowFX.gameObject.active = coinFX.gameObject.active = isHit = isDead = false;
        // Kinematic with no gravity, the box stays in place until a player touches it.
        rb.isKinematic = true;
        rb.useGravity = false;
        rb.velocity = new Vector3(0, 0, 0);
        rb.angularVelocity = new Vector3(0, 0, 0);
    }

    private void Collision()
    {
        sm.Item_PlaySFX(8);
        int i = 10;
        while (i > 0)
        {
            i--;
            coins[i].gameObject.active = true;
            coins[i].MovePosition(transform.position);
            // Each coin gets an impulse of 10 to 49 along x, 15 to 19 up and -30 to 29 along z,
            // because integer Random.Range excludes its maximum.
            coins[i].AddForce(new Vector3(Random.Range(10, 50), Random.Range(15, 20), Random.Range(-30, 30)), ForceMode.Impulse);
        }
        Invoke("DeactivateCoins", 5);
    }
    void DeactivateCoins()
    {
        for (int i = 0; i < 10; i++)
        {
            coins[i].gameObject.active = false;
        }
        gameObject.SetActive(false);
    }
    private void OnTriggerEnter(Collider other)
    {
        // Once the box has burst, further triggers are ignored.
        if(isDead)
        {
            return;
        }
        if (other.gameObject.tag == "LeftPlayer" || other.gameObject.tag == "RightPlayer")
        {
            rb.isKinematic = false;
            rb.useGravity = true;
            rb.AddForce(new Vector3(90, 20, 0), ForceMode.Impulse);
            isHit = true;
        }

        // The road counts only after a player hit, so touching the road before that does nothing.
        if (isHit && other.gameObject.tag == "Road")
        {
            isDead = true;
            Collision();
            coinFX.gameObject.active = blowFX.gameObject.active = true;
            mesh.enabled = false;
            // The effects were spawned at the box's Awake position, so they are moved to where it
            // landed.
            coinFX.transform.position = blowFX.transform.position = transform.position;
        }
    }
}
