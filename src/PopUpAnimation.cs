/*
 * Each time the object is enabled, it is set to zero scale and then grows by 0.2 on every axis per
 * frame until its x scale reaches at least 1.
 */
using UnityEngine;

public class PopUpAnimation : MonoBehaviour
{
	private void Start()
	{
		this.to = base.gameObject.transform.localScale;
	}

	private System.Collections.IEnumerator Show()
	{
		yield return null;
		while (this.gameObject.transform.localScale.x < 1f)
		{
			this.gameObject.transform.localScale += new Vector3(0.2f, 0.2f, 0.2f);
			yield return null;
		}
		yield break;
	}

	private void OnEnable()
	{
		base.gameObject.transform.localScale = Vector3.zero;
		base.StartCoroutine(this.Show());
	}

	private Vector3 to;

	private Vector3 from;
}
