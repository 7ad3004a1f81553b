/*
 * Fades the object to fully transparent over 0.7 s, then deactivates it.
 */
using UnityEngine;

public class DestroyBySecond : MonoBehaviour
{
	void Start()
	{
		iTween.FadeTo(gameObject, 0, 0.7f);

		Invoke("Destroy", .7f);
	}

	private void Destroy()
	{
		gameObject.active = false;
	}
}
