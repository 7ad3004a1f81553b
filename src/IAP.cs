/*
 * A component whose Awake, Start and Purchase methods all have empty bodies, so calling any of
 * them has no effect.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class IAP : MonoBehaviour
{
	private void Awake()
	{
	}

	private void Start()
	{
	}

	public void Purchase(string item)
	{
	}
}
