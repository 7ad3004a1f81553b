/*
 * Drives a traffic vehicle along x toward and past the player, and handles being knocked away and
 * exploding when an invincible player reaches it. Each Tick caches this vehicle's and the player's
 * local positions, then runs Static (contact check) before Move (forward step), so a hit found
 * this frame already stops movement. OnEnable resets the pooled object's physics and rolls random
 * chances from GameController to start lane-change and blinking coroutines. After a hit,
 * WaitToExplode, SetDead and OnCollisionEnter each lead to Explode, which shows the reused blast
 * effect and deactivates the vehicle.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class AIController2 : MonoBehaviour {
    [SerializeField]
    float moveSpeed = 0.13f;
    [SerializeField]
    float rayDistance = 10f;
    public AudioSource audio;
    public AudioClip[] byPassSFX;
    public AudioClip impact1;
    public AudioClip impact2;

    SoundManagement sm;

    public Rigidbody rb;
    public Transform player;

    public BoxCollider bc;

    public PlayerController pc;
    public BlockGenerator bg;
    public GameController gc;

    public ParticleSystem blowFX;
    public GameObject blow;

    MeshRenderer[] mesh;

    /// <summary>
    /// Checked once the lane-change distance is reached; OnEnable sets it to true only for vehicles
    /// with a nonzero moveSpeed.
    /// </summary>
    [HideInInspector]
    public bool canChangeLane;

    bool isChangingLane;
    bool isDead;
    bool isHitted;
    bool changeLane;

    Transform _transform;

    float velocity;
    float deltaTime;
    bool staticBreak;

    Vector3 pos;
    Vector3 playerPos;

    bool moveBreak;

    bool visible;

    /// <summary>
    /// Shared references come from Prefab.Instance and replace anything assigned in the inspector.
    /// The blast effect is instantiated once here, kept hidden, and reused on every explosion.
    /// </summary>
    void Awake()
    {
        pc = Prefab.Instance.pc;
        gc = Prefab.Instance.gc;
        bg = Prefab.Instance.bg;
        player = Prefab.Instance.player;

        _transform = transform;
        mesh = GetComponentsInChildren<MeshRenderer>();
        deltaTime = Time.deltaTime;

        if (blowFX != null)
        {
            blow = Instantiate(blowFX).gameObject;
            blow.active = false;
        }
    }

    void Start()
    {
    }

    /// <summary>
    /// Static must run before Move. Once Static sets isHitted, Move skips its forward step in the
    /// same call.
    /// </summary>
    public void Tick()
    {
        pos = _transform.localPosition;
        playerPos = player.localPosition;

        Static();
        Move();
    }

    /// <summary>
    /// Toggles every mesh on or off each frame for about one second, then leaves them all shown. It
    /// returns at once if the first mesh is already visible; mesh[0] stands for the state of all of
    /// them.
    /// </summary>
    public IEnumerator VisibleMode()
    {
        if (mesh[0].enabled)
            yield break;

        float timer = 1.0f;

        while (timer > 0f)
        {
            if (mesh[0].enabled)
            {
                for (int i = 0; i < mesh.Length; i++)
                {
                    mesh[i].enabled = false;
                }
            }
            else
            {
                for (int i = 0; i < mesh.Length; i++)
                {
                    mesh[i].enabled = true;
                }
            }

            timer -= Time.deltaTime;
            yield return null;
        }

        for (int i = 0; i < mesh.Length; i++)
        {
            mesh[i].enabled = true;
        }
    }

    /// <summary>
    /// The step is moveSpeed * Time.deltaTime; for example, 0.13 * 0.02 = 0.0026 units in one
    /// frame. dist is the offset from the player plus 17, truncated toward zero.
    /// </summary>
    void Move()
    {
        if (!moveBreak && pc != null && !isHitted)
        {
            // moveBreak stops movement from the next call onward; this call still moves the
            // vehicle.
            if (pc.isDead)
            {
                moveBreak = true;
            }

            int dist = (int)(pos.x - playerPos.x + 17);

            velocity = moveSpeed * Time.deltaTime;
            
            // A vehicle more than about 88 units ahead of the player stays where it is until the
            // player gets closer.
            if (dist > 105)
            {
                return;
            }

            // Deactivation is requested once the vehicle is about 37 units behind the player, but
            // the rest of this step still runs.
            if (dist < -20)
            {
                Handle.SetActiveSafe(gameObject, false);
            }

            pos.x += velocity;
            rb.MovePosition(pos);
            
            return;
        }
        else
        {
            // Once movement stops, a vehicle left hidden by InvisibleMode is blinked back into
            // view, and only once, because of the visible flag.
            if (!mesh[0].enabled && !visible)
            {
                visible = true;
                base.StartCoroutine(VisibleMode());
            }
        }
    }

    /// <summary>
    /// Fires at most once per enable, because staticBreak is set afterward. With the player at x =
    /// 100, a vehicle at 84 gives dist = 1 and counts as a hit, while one at 82.9 fails the lower
    /// bound of 83.
    /// </summary>
    void Static()
    {
        if (staticBreak)
        {
            return;
        }

        int dist = (int)(pos.x - playerPos.x + 17);

        if (dist <= 1 && pc.invinsible && !isHitted && pos.x >= playerPos.x - 17)
        {
            if (audio != null)
            {
                audio.PlayOneShot(impact1);
            }

            isHitted = true;

            // A vehicle with moveSpeed 0 is marked as hit but is not thrown or exploded.
            if (moveSpeed != 0 && base.gameObject.active)
            {
                if (!float.IsNaN(pos.x) && !float.IsInfinity(pos.x))
                {
                    base.StartCoroutine(WaitToExplode());

                    // Physics takes over from kinematic movement, with all constraints removed so
                    // it can tumble.
                    rb.isKinematic = false;
                    rb.constraints = RigidbodyConstraints.None;

                    Vector3 hitPoint = pos;
                    // Each integer Random.Range(-1, 2) returns -1, 0 or 1, so the offset on each
                    // axis is -0.5, 0 or 0.5. Pushing off-centre makes the vehicle spin.
                    hitPoint += new Vector3(Random.Range(-1, 2) / 2f, Random.Range(-1, 2) / 2f, Random.Range(-1, 2) / 2f);

                    rb.AddForceAtPosition(new Vector3(90, 37, Random.Range(-25, 25)), hitPoint, ForceMode.Impulse);
                }

                // isDead is set 0.1 s later, which enables the Road/Wall explosion in
                // OnCollisionEnter.
                Invoke("SetDead", 0.1f);
            }

            staticBreak = true;
        }
    }

    /// <summary>
    /// Stops one-shot sounds when the vehicle is deactivated and returned for reuse.
    /// </summary>
    void OnDisable()
    {
        if (audio != null)
        {
            audio.Stop();
        }
    }

    /// <summary>
    /// Resets a reused vehicle to its kinematic driving state. Nothing is reset when no Rigidbody
    /// has been assigned.
    /// </summary>
    void OnEnable()
    {
        if (rb == null) return;

        if (audio != null)
        {
            audio.PlayOneShot(byPassSFX[Random.Range(0, byPassSFX.Length)]);
        }

        for (int i = 0; i < mesh.Length; i++)
        {
            mesh[i].enabled = true;
        }

        if (blowFX != null)
        {
            blow.active = false;
        }

        _transform.eulerAngles = new Vector3(0, 0, 0);

        // Rotation and height stay fixed while the vehicle drives, until a hit removes the
        // constraints.
        rb.constraints = RigidbodyConstraints.FreezeRotation | 
                RigidbodyConstraints.FreezePositionY;

        velocity = moveSpeed;
        rb.velocity = new Vector3(0, 0, 0);
        rb.angularVelocity = new Vector3(0, 0, 0);
        rb.isKinematic = true;

        bc.enabled = true;

        if (moveSpeed != 0)
        {
            canChangeLane = true;
            bool invisible = false;

            // Random.Range(0, 101) returns an integer from 0 to 100, so the chance is the rate as
            // a percentage.
            int rate = Random.Range(0, 101);

            if (rate < gc.invisibleRate && moveSpeed != 0)
            {
                invisible = true;
            }

            // A second roll picks between the two lane-change styles. With changeLaneRate 20 and
            // changeLaneRate2 10, rolls 0–19 start ChangeToLane, 20–29 start ChangeToLane2, and
            // the rest change nothing.
            rate = Random.Range(0, 101);
            bool changeLane = false;
            if (rate < gc.changeLaneRate && moveSpeed != 0)
            {
                changeLane = true;
                
                base.StartCoroutine(ChangeToLane(invisible));
            }
            else if (rate < gc.changeLaneRate + gc.changeLaneRate2 && moveSpeed != 0)
            {
                changeLane = true;

                base.StartCoroutine(ChangeToLane2(invisible));
            }

            // If a lane change was chosen, blinking starts later inside that coroutine, at the
            // moment of the lane change.
            if (invisible && !changeLane)
            {
                base.StartCoroutine(InvisibleMode(false));
            }
        }
        
        // Flags are cleared last so that Static and Move can act again on this reused vehicle.
        isChangingLane = isDead = isHitted = moveBreak = staticBreak = visible = false;
    }

    /// <summary>
    /// Waits one frame, then waits until the vehicle is within distanceDefault of the player before
    /// moving to the other lane on the same side (-8 to -3, or 3 to 8). With pc.moveSpeed at 70 the
    /// trigger distance is 65; at 40 or below it is 60.
    /// </summary>
    IEnumerator ChangeToLane(bool invisible)
    {
        yield return null;

        float distance = _transform.localPosition.x - player.localPosition.x + 17;
        changeLane = true;

        int distanceDefault = (int)pc.moveSpeed - 5;
        
        if (pc.moveSpeed <= 40)
        {
            distanceDefault = 60;
        }

        while (distance >= distanceDefault)
        {
            distance = _transform.localPosition.x - player.localPosition.x + 17;
            yield return null;
        }

        if (invisible)
        {
            base.StartCoroutine(InvisibleMode(true));
        }

        if (canChangeLane)
        {
            // Lanes are matched by truncated z. A vehicle whose z is not one of -8, -3, 3 or 8
            // keeps its lane.
            if ((int)_transform.localPosition.z == -8)
            {
                base.StartCoroutine(ChangeLane(-3));
            }
            else if ((int)_transform.localPosition.z == -3)
            {
                base.StartCoroutine(ChangeLane(-8));
            }
            else if ((int)_transform.localPosition.z == 3)
            {
                base.StartCoroutine(ChangeLane(8));
            }
            else if ((int)_transform.localPosition.z == 8)
            {
                base.StartCoroutine(ChangeLane(3));
            }
        }

        changeLane = false;
    }

    /// <summary>
    /// Like ChangeToLane, but it triggers farther out (pc.moveSpeed + 5, or 70) and swerves into
    /// the neighbouring lane, then returns to its own lane after 0.5 s.
    /// </summary>
    IEnumerator ChangeToLane2(bool invisible)
    {
        yield return null;

        float distance = _transform.localPosition.x - player.localPosition.x + 17;
        changeLane = true;

        int distanceDefault = (int)pc.moveSpeed + 5;

        if (pc.moveSpeed <= 40)
        {
            distanceDefault = 70;
        }

        while (distance >= distanceDefault)
        {
            distance = _transform.localPosition.x - player.localPosition.x + 17;
            yield return null;
        }

        if (invisible)
        {
            StartCoroutine(InvisibleMode(true));
        }

        if (canChangeLane)
        {
            float delay = 0.5f;

            if ((int)_transform.localPosition.z == -8)
            {
                StartCoroutine(ChangeLane2(-3));

                yield return new WaitForSeconds(delay);

                StartCoroutine(ChangeLane2(-8));
            }
            else if ((int)_transform.localPosition.z == -3)
            {
                StartCoroutine(ChangeLane2(-8));

                yield return new WaitForSeconds(delay);

                StartCoroutine(ChangeLane2(-3));
            }
            else if ((int)_transform.localPosition.z == 3)
            {
                StartCoroutine(ChangeLane2(8));

                yield return new WaitForSeconds(delay);

                StartCoroutine(ChangeLane2(3));
            }
            else if ((int)_transform.localPosition.z == 8)
            {
                StartCoroutine(ChangeLane2(3));

                yield return new WaitForSeconds(delay);

                StartCoroutine(ChangeLane2(8));
            }
        }
        
        changeLane = false;
    }

    /// <summary>
    /// The blinking time shrinks as the player gets faster; for example, pc.moveSpeed 65 gives 2.2
    /// s, and a lane change trims that to 1.2 s. Unlike VisibleMode, it ends with every mesh
    /// hidden.
    /// </summary>
    IEnumerator InvisibleMode(bool isChangeLane)
    {
        float timer = 2.5f;

        if (pc.moveSpeed <= 50)
        {
            timer = 2.8f;
        }
        else if (pc.moveSpeed <= 60)
        {
            timer = 2.5f;
        }
        else if (pc.moveSpeed <= 70)
        {
            timer = 2.2f;
        }
        else if (pc.moveSpeed <= 80)
        {
            timer = 1.8f;
        }
        else
        {
            timer = 1.6f;
        }

        if (isChangeLane)
        {
            timer--;
        }
        
        while (timer > 0f)
        {
            if (mesh[0].enabled)
            {
                for (int i = 0; i < mesh.Length; i++)
                {
                    mesh[i].enabled = false;
                }
            }
            else
            {
                for (int i = 0; i < mesh.Length; i++)
                {
                    mesh[i].enabled = true;
                }
            }

            timer -= Time.deltaTime;
            yield return null;
        }

        for (int i = 0; i < mesh.Length; i++)
        {
            mesh[i].enabled = false;
        }
    }

    void SetDead()
    {
        isDead = true;
    }

    /// <summary>
    /// Moves 0.35 units in z per frame while yawing 1 degree away from the direction of travel,
    /// then straightens the yaw. Going from -8 to -3 stops after 12 frames at -3.8, because that
    /// truncates to -3, and then snaps to -3.
    /// </summary>
    IEnumerator ChangeLane2(int lane)
    {
        // delta is +1 when moving toward larger z. The yaw then wraps down from 360, so adding
        // delta brings it back up to 0; in the other direction it counts down to 0.
        float delta = -1f;

        if (_transform.localPosition.z < lane)
        {
            delta = Mathf.Abs(delta);
        }

        while ((int)_transform.localPosition.z != lane)
        {
            if (_transform.localPosition.z < lane)
            {
                _transform.localPosition += new Vector3(0, 0, 0.35f);
                _transform.localEulerAngles += new Vector3(0, -1, 0);
            }
            else if (_transform.localPosition.z > lane)
            {
                _transform.localPosition += new Vector3(0, 0, -0.35f);
                _transform.localEulerAngles += new Vector3(0, 1, 0);
            }

            yield return null;
        }

        _transform.localPosition = new Vector3(_transform.localPosition.x, _transform.localPosition.y, lane);

        while ((int)_transform.localEulerAngles.y != 0)
        {
            if (_transform.localEulerAngles.y > 0)
            {
                _transform.localEulerAngles += new Vector3(0, delta, 0);
            }
            else
            {
                _transform.localEulerAngles += new Vector3(0, delta, 0);
            }

            yield return null;
        }

        isChangingLane = false;
    }

    /// <summary>
    /// This is the slower form of ChangeLane2, at 0.2 units and 0.5 degrees per frame. From -8 to
    /// -3 it takes 21 frames to reach -3.8, then snaps. The local pos hides the field and is
    /// refreshed after each step.
    /// </summary>
    IEnumerator ChangeLane(int lane)
    {
        float delta = -0.5f;
        Vector3 pos = _transform.localPosition;

        if (pos.z < lane)
        {
            delta = Mathf.Abs(delta);
        }

        while ((int)pos.z != lane)
        {
            if (pos.z < lane)
            {
                _transform.localPosition += new Vector3(0, 0, 0.2f);
                _transform.localEulerAngles += new Vector3(0, -0.5f, 0);
                pos = _transform.localPosition;
            }
            else if (pos.z > lane)
            {
                _transform.localPosition += new Vector3(0, 0, -0.2f);
                _transform.localEulerAngles += new Vector3(0, 0.5f, 0);
                pos = _transform.localPosition;
            }

            yield return null;
        }

        _transform.localPosition = new Vector3(pos.x, pos.y, lane);

        while ((int)_transform.localEulerAngles.y != 0)
        {
            if (_transform.localEulerAngles.y > 0)
            {
                _transform.localEulerAngles += new Vector3(0, delta, 0);
            }
            else
            {
                _transform.localEulerAngles += new Vector3(0, delta, 0);
            }

            yield return null;
        }
        
        isChangingLane = false;
    }

    /// <summary>
    /// Places the blast at the position cached during the last Tick, not at the current transform.
    /// </summary>
    void Explode()
    {
        if (blowFX != null && !float.IsNaN(pos.x))
        {
            blow.active = true;
            blow.transform.localPosition = pos;
        }

        audio.PlayOneShot(impact2);

        Handle.SetActiveSafe(gameObject, false);
    }

    /// <summary>
    /// The box collider is turned off first. The explosion waits until the thrown vehicle has come
    /// down to a local height of 1 or lower.
    /// </summary>
    IEnumerator WaitToExplode()
    {
        bc.enabled = false;

        while (_transform.localPosition.y > 1)
        {
            yield return null;
        }

        Explode();
    }

    /// <summary>
    /// Only in effect after SetDead. isDead is cleared so that a later contact does not trigger
    /// Explode again.
    /// </summary>
    void OnCollisionEnter(Collision other)
    {
        if (isDead)
        {
            if (other.gameObject.CompareTag("Road") || other.gameObject.CompareTag("Wall"))
            {
                Explode();
                isDead = false;
            }
        }
    }
}
