/*
 * Pushes a tree over with an impulse once the Center-tagged object comes within 30 units, and
 * destroys the tree once that object is more than 20 units ahead along x.
 */
using System.Collections;
using UnityEngine;

public class FallingTree : MonoBehaviour
{
    Rigidbody rb;
    Transform player;

    [HideInInspector] public int direction = 1;

    void Start()
    {
        player = GameObject.FindWithTag("Center").GetComponent<Transform>();
        rb = GetComponent<Rigidbody>();
        StartCoroutine(Fall());
    }

    IEnumerator Fall()
    {
        yield return null;

        var distance = (int)Vector3.Distance(transform.position, player.position);

        // The distance is cut down to an int, so 30.9 counts as 30 and ends the loop.
        do
        {
            distance = (int)Vector3.Distance(transform.position, player.position);
            yield return null;
        } while (distance > 30);
        
        // Direction 1 pushes toward +z and 2 toward -z, 3 units up from the tree; any other value
        // leaves it standing.
        if(direction == 1)
            rb.AddForceAtPosition(new Vector3(0, 0, 9), new Vector3(0, 3, 0), ForceMode.Impulse);
        if(direction == 2)
            rb.AddForceAtPosition(new Vector3(0, 0, -9), new Vector3(0, 3, 0), ForceMode.Impulse);
    }

    void Update()
    {
        if (transform.position.x < player.position.x - 20)
            Destroy(gameObject);
    }
}
