/*
 * Each frame, shifts the object one unit along its parent's x axis and turns it two degrees
 * clockwise.
 */
using UnityEngine;

public class HAHA : MonoBehaviour 
{
	Rigidbody2D rb;

	void Start () 
	{
		rb = GetComponent<Rigidbody2D>();
	}
	
	void Update () 
	{
		transform.localPosition += new Vector3(1f, 0f, 0f);

		transform.localEulerAngles += new Vector3(0f, 0f, -2f);

		// Clears local x and y tilt, copying the world z angle into the local z angle.
		transform.localEulerAngles = new Vector3(0f, 0f, transform.eulerAngles.z);	
	}
}
