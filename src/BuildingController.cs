/*
 * Tips a roadside building over onto the road once the player comes within range, then keeps its
 * collider in step with the player's invincibility until the building falls behind. OnEnable
 * restarts Running on every activation, so a pooled building resets its rotation and side before
 * replaying.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuildingController : MonoBehaviour
{
    public ParticleSystem dirt;
    public Transform player;
    public PlayerController pc;
    public Transform building;
    private AudioSource audio;
    public AudioClip hitSFX;

    private BoxCollider bc;

    void Awake()
    {
        player = Prefab.Instance.player;
        pc = Prefab.Instance.pc;
    }
    void Start()
    {
        audio = GetComponent<AudioSource>();
        bc = GetComponent<BoxCollider>();
    }
    void OnEnable()
    {
        StartCoroutine(Running());
    }
    void OnDisable()
    {

    }
    IEnumerator Running()
    {
        Vector3 from = transform.position;
        Vector3 to = transform.position;

        building.localEulerAngles = new Vector3(0, 0, 0);
        // The sign of z picks the road side: positive stays unrotated at z 18, and negative is
        // turned 180 degrees and placed at z -18.
        if (transform.position.z > 0)
        {
            transform.localEulerAngles = new Vector3(0, 0, 0);
            from = new Vector3(transform.position.x, transform.position.y, 18);
        }
        else
        {
            transform.localEulerAngles = new Vector3(0, 180, 0);
            from = new Vector3(transform.position.x, transform.position.y, -18);
        }

        transform.position = from;
        float distance = transform.position.x - player.localPosition.x + 17;
        while (distance >= 62)
        {
            distance = transform.position.x - player.localPosition.x + 17;
            yield return null;
        }

        float velocity = -0.5f;
        building.localEulerAngles += new Vector3(velocity, 0, 0);
        // Euler x wraps, so the first -0.5 step reads as 359.5; the rotation keeps accelerating
        // until the reading is 275 or less, about 85 degrees of tilt.
        while (building.localEulerAngles.x > 275)
        {
            building.localEulerAngles += new Vector3(velocity, 0, 0);
            velocity -= 3 * Time.deltaTime;
            yield return new WaitForFixedUpdate();
        }

        audio.PlayOneShot(hitSFX);
        dirt.Play();
        CameraFollow.Instance.ShakeScreen(0.4f, 0.2f);

        // Deactivates once the building is 57 units behind the player; audio and bc come from
        // Start, which has run by the time the fall ends.
        while (transform.position.x > player.localPosition.x - 17 - 40)
        {
            if(pc.invinsible)
            {
                bc.enabled = false;
            }
            else
            {
                bc.enabled = true;
            }
            yield return new WaitForEndOfFrame();
        }

        gameObject.active = false;
    }
}
