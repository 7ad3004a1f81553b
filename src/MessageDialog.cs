/*
 * Shows a single shared message popup. The first instance registers itself as Instance and hides
 * on Start, and callers reach it through Instance.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MessageDialog : MonoBehaviour {
	
	public Image bg;
	public TextMeshProUGUI message;
	public GameObject closeBtn;

	private bool isClosing;
	public static MessageDialog Instance
	{
		set;
		get;
	}

	void Start() {
		if (MessageDialog.Instance == null) {
			MessageDialog.Instance = this;
			this.gameObject.active = false;
		}
	}

	public void OnEnable() {
		Debug.Log ("ENABLED");
	}

	public void OnDisable() {
		Debug.Log ("DISABLE");
	}

	public void ShowMessage(string message) {
		Debug.Log ("SHOW1");
		transform.localScale = Vector3.one;
		this.message.text = message;
		this.gameObject.active = true;
	}
	/// <summary>
	/// The font size set here persists, since the one-argument overload leaves fontSize unchanged.
	/// </summary>
	public void ShowMessage(string message, float fontSize) {
		Debug.Log ("SHOW2");
		transform.localScale = Vector3.one;
		this.message.text = message;
		this.message.fontSize = fontSize;
		this.gameObject.active = true;
	}

	public void Close() {
		this.gameObject.active = false;
		// Closing also turns the close button back on.
		closeBtn.active = true;
	}
}
