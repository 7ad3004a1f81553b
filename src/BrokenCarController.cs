/*
 * Stages a hazard in which a meteorite drops onto a parked car as the player approaches, then
 * keeps the car's collider live until the player has passed. Awake copies shared references from
 * Prefab.Instance, and OnEnable restarts Running, so a pooled object replays the whole sequence
 * each time it is activated. Running moves in phases: creep forward, drop the meteorite, squash
 * the car, play impact effects, then toggle the collider until the car is far behind and the
 * object switches itself off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BrokenCarController : MonoBehaviour
{
    public PlayerController pc;
    public AudioSource audio;
    public BlockGenerator bg;
    public GameController gc;
    public Transform player;
    public Transform car;
    public Transform meteorite;
    public ParticleSystem dirt;
    public ParticleSystem fire;
    public AudioClip hitSFX;

    private BoxCollider bc;
    void Awake()
    {
        gc = Prefab.Instance.gc;
        bg = Prefab.Instance.bg;
        player = Prefab.Instance.player;
        pc = Prefab.Instance.pc;
    }
    void Start()
    {
        bc = GetComponent<BoxCollider>();
    }

    Transform _transform;

    void OnEnable()
    {
         _transform = transform;
        // Restores the full height flattened by the previous run.
        car.localScale = Vector3.one;
        StartCoroutine(Running());
    }

    IEnumerator Running()
    {
        if (!gameObject.active)
        {
            yield break;
        }

        // Each activation shifts the object back 25 units from wherever it was placed, and the
        // meteorite then starts 30 units ahead of that point.
        _transform.position -= new Vector3(25, 0, 0);

        int direction = 1;
        // Random.Range(0, 3) gives 0, 1 or 2, so one run in three uses -1 and the rest use 0; the
        // value offsets the meteorite's start on z and sets its sideways drift.
        if (Random.Range(0, 3) == 1)
        {
            direction = -1;
        }
        else
        {
            direction = 0;
        }

        fire.Play();

        Vector3 from = _transform.position + new Vector3(30, 30, 30 * direction);
        Vector3 to = _transform.position;
        meteorite.position = from;

        float distance = meteorite.position.x - player.localPosition.x + 17;
        // The drop starts once the gap falls below a distance scaled by speed: at moveSpeed 20
        // that distance is 22.6 units.
        float dropDistance = 1.13f * pc.moveSpeed;
        while (distance >= dropDistance)
        {
            _transform.position += new Vector3(0.25f, 0, 0);
            distance = _transform.position.x - 30 - player.localPosition.x + 17;
            yield return new WaitForFixedUpdate();
        }

        float velocity = 0.2f;
        to = car.position + new Vector3(1, 0, 0);

        while (meteorite.position.y > 2)
        {
            _transform.position += new Vector3(0.25f, 0, 0);
            to = _transform.position + new Vector3(0, 1, 0);
            meteorite.position = Vector3.MoveTowards(meteorite.position, to, velocity);

            meteorite.position += new Vector3(-velocity, -velocity, velocity * -direction);
            velocity += Time.deltaTime * 0.2f;
            yield return new WaitForFixedUpdate();
        }

        while(car.localScale.y >0.7f)
        {
            car.localScale -= new Vector3(0, 0.1f, 0);
            yield return new WaitForFixedUpdate();
        }

        //Dust
        dirt.Play();
        audio.PlayOneShot(hitSFX);
        //Shake Screen
        CameraFollow.Instance.ShakeScreen(0.35f, 0.2f);

        // Runs until the car is 57 units behind the player, copying invincibility onto the
        // collider each frame so the player passes through while invincible.
        while (_transform.position.x > player.localPosition.x - 17 - 40)
        {
            if (pc.invinsible)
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
