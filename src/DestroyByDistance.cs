/*
 * Destroys this GameObject once the object tagged "Center" is more than `distance` units beyond it
 * on x, first checking after about 2 seconds and then about once a second.
 */
using UnityEngine;

public class DestroyByDistance : MonoBehaviour
{
	private Transform player;
	
	[SerializeField]
	private int distance = 20;

	private Transform _transform;

	private float deltaTime;

	private float time = 2;

	void Start()
	{
		_transform = transform;

		player = GameObject.FindWithTag("Center").GetComponent<Transform>();
	}

	void Update()
	{
		deltaTime = Time.deltaTime;
		if(time > 0){
			time -= deltaTime;

			return;
		}

		time = 1f;

		// Compares the player's world x with this object's local x.
		if(player.position.x > _transform.localPosition.x + distance)
		   		Destroy(gameObject);			
	}
}
