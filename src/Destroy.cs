/*
 * Hides this game object once the player's x passes this object's x by more than a block length
 * plus 20, checking once per two-second countdown instead of every frame.
 */
using UnityEngine;

public class Destroy : MonoBehaviour
{
    Transform player;
    Transform _transform;
    float blockLength;
    float deltaTime;
    float time = 2f;

    void Start()
    {
        _transform = transform;
        blockLength = SideWayGenerator.BLOCK_LENGTH;
        player = Prefab.Instance.player;
    }

    void Update()
    {
        deltaTime = Time.deltaTime;
        if (time > 0f)
        {
            time -= deltaTime;
            return;
        }
        else
        {
            time = 2f;
        }  

        // Uses the player's world x against this object's local x; with block length 10, the
        // player must pass x + 30.
        if (player.position.x > _transform.localPosition.x + blockLength + 20)
        {
            gameObject.SetActive(false);
        }
    }
}
