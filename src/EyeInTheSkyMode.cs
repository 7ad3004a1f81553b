/*
 * Flips the object 180° around y every 8 seconds while the player is alive, with an on-screen
 * 3-2-1 countdown and a beep before each flip. Active waits for the game to start, marks a
 * tutorial run while eitsCount is below 3, and starts ChangeDirection, which launches CountDown
 * and Rotate each cycle. The static isReverve toggles after every flip.
 */
using UnityEngine;
using System.Collections;

using TMPro;

public class EyeInTheSkyMode : MonoBehaviour
{
	[HideInInspector]
	public bool isActivated = false;

	public AudioSource audio;
	
	public AudioClip beep;

	public TextMeshProUGUI timer;

	public PlayerController pc;	

	private bool tutorial = false;

	private Transform _transform;

	public static bool isReverve = false;

	void Start()
	{
		isReverve = false;
		timer.text = string.Empty;

		_transform = transform;
	}

	public  IEnumerator Active()
	{
		yield return null;

		while(!GameController.GAME_STARTED){
			yield return null;
		}

		if(Log.Instance.eitsCount < 3){
			tutorial = true;
		}

		isActivated = true;
		
		StartCoroutine(ChangeDirection());
	}

	private IEnumerator CountDown()
	{
		// Timing: beeps with text 3, 2 and 1 at about 5, 6 and 7 s, then the text clears near 8 s,
		// matching the flip interval.
		float timer = 5f;
		while(timer > 0){
			timer -= Time.deltaTime;
			yield return null;
		}		

		int time = 3;
		while(time > 0 && !pc.isDead){
			if(timer > 0){
				timer -= Time.deltaTime;
				yield return null;
			} else {
				this.timer.text = time.ToString();
				time--;
				
				audio.PlayOneShot(beep);
				timer = 1;
				yield return null;
			}
		}

		timer = 1f;
		while(timer > 0){
			timer -= Time.deltaTime;
			yield return null;
		}
		
		this.timer.text = string.Empty;
	}

	private IEnumerator ChangeDirection()
	{
		float timer = 8f;

		StartCoroutine(CountDown());
		
		while(timer > 0){
			timer -= Time.deltaTime;
			yield return null;
		}

		// While the player is dead the flip timer is frozen and no flip starts.
		while(true){
			if(pc.isDead){
				yield return null;
				continue;	
			}

			if(timer > 0){
				timer -= Time.deltaTime;
				yield return null;
			} else {
				if(GameController.GAME_STARTED && !pc.isDead){
					StartCoroutine(Rotate());
					StartCoroutine(CountDown());
					
					timer = 8f;
				}

				yield return null;
			}
		}
	}

	private IEnumerator Rotate()
	{
		if(tutorial){
			// On a tutorial run only the first flip slows time, after which tutorial is cleared.
			BulletTime.Instance.StartBulletTime(3f, 0.25f);
			
			tutorial = false;
		}

		int from = (int)_transform.eulerAngles.y;
		if(from > 360){
			from -= 360;
		}
		
		// Example: from 270 gives 450, wrapped to 90; the loop turns 10° per frame until y is
		// within 1° of that, then snaps to (90, to, 0).
		int to = from + 180;
		if(to > 360){
			to -= 360;	
		}

		int rot = 10;		
		while((int)_transform.eulerAngles.y != to
			   && (int)_transform.eulerAngles.y != to + 1
		       && (int)_transform.eulerAngles.y != to - 1){
			_transform.eulerAngles += new Vector3(0, rot, 0);
			yield return null;
		}
		
		if(isReverve){
			isReverve = false;
		} else {
			isReverve = true;
		}

		_transform.eulerAngles = new Vector3(90, to, 0);
	} 
}
