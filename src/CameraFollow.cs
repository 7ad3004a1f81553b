/*
 * Moves the camera along x with its target at a fixed offset and offers two independent
 * screen-shake routines. FixedUpdate measures the offset while the target is still near the start
 * and follows with it afterwards, and nothing moves before GameController.GAME_STARTED.
 * ShakeScreen runs Shake2, where a newer call supersedes an older one. Shake runs only when no
 * other Shake is marked active and can be cut short through stop or StopAll. Both shakes jitter y
 * and z, then ease back while leaving x to the follow code.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public static CameraFollow Instance 
    {
        get; set;
    }
    public Transform target;
    float disX;
    Transform _transform;

    [HideInInspector]
    public bool isToLeft, isToRight, isShaking, stop, stop2;
    int shake2Count;

    void Start()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        _transform = transform;
    }

    bool isReady;
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.B))
        {
            Application.CaptureScreenshot("YoLO.PNG");
        }
    }
    void FixedUpdate()
    {
        if(!GameController.GAME_STARTED)
        {
            return;
        }

        // Until the target's local x reaches 25 the camera stays put and only records the x gap;
        // after that the gap is held fixed.
        if (target.localPosition.x < 25)
        {
            disX =   target.position.x - _transform.position.x;
        }
        else
        {
            _transform.position = new Vector3(-disX + target.position.x,
                                                _transform.position.y,
                                                _transform.position.z);
        }
    }

    public void StopAll()
    {
        if(isShaking)
        {
            stop = true;
        }
    }

    public void ShakeScreen(float power, float duration)
    {
        stop2 = true;
        StartCoroutine(Shake2(power, duration));
    }

    public IEnumerator Shake2(float power, float duration)
    {
        stop2 = false;
        // A later ShakeScreen takes over: this one stops once a newer one has started.
        int count = ++shake2Count;

        float time = duration;
        Vector3 def = _transform.position;
        // Power falls linearly by a duration/(duration + 2) share over the shake: power 0.35 and
        // duration 0.2 give vel of about 0.159, leaving about 0.318 at the end.
        float vel = power / (duration + 2);

        while (time > 0)
        {
            if (stop2 || count != shake2Count)
			{
                yield break;
            }

            // Offsets build up from frame to frame, with each axis moving by a random amount
            // within plus or minus power.
            _transform.position += new Vector3(0, Random.insideUnitSphere.y * power, Random.insideUnitSphere.z * power);

            float deltaTime = Time.deltaTime;
            power -= vel * deltaTime;
     
            time -= deltaTime;
            yield return null;
        }   

        // def keeps the pre-shake y and z but takes the current x at each step, so easing back
        // only undoes the vertical and sideways jitter.
        def.x = _transform.position.x;
        while (Vector3.Distance(def, _transform.position) > 0.1f)
        {
            if (stop2 || count != shake2Count) 
            {
                yield break;
            } 

            time -= Time.deltaTime;
            _transform.position = Vector3.MoveTowards(_transform.position, def, 0.1f);
            def.x = _transform.position.x;
            yield return null;
        }
    }

    public IEnumerator Shake(float power, float duration)
    {
        // A call made while another Shake is running returns at once without shaking.
        if(!isShaking)
        {
            stop = false;

            isShaking = true;
            float time = duration;
            Vector3 def = _transform.position;
            float vel = power / (duration + 2);

            while (time > 0)
            {
                if (stop) 
                {
                    isShaking = false;
                    yield break;
                }

                _transform.position += new Vector3(0, Random.insideUnitSphere.y * power, Random.insideUnitSphere.z * power);

                float deltaTime = Time.deltaTime;
                power -= vel * deltaTime;
                time -= deltaTime;
                yield return new WaitForFixedUpdate();
            }
            def.x = _transform.position.x;
            while(Vector3.Distance(def, _transform.position) > 0.1f)
            {
                if (stop) 
                {
                    isShaking = false;
                    yield break;
                }

                time -= Time.deltaTime;
                _transform.position = Vector3.MoveTowards(_transform.position, def, 0.1f);
                def.x = _transform.position.x;
                yield return null;
            }
            isShaking = false;
        }
    }

}
