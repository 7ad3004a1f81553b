/*
 * Drives one meteor obstacle each time it is enabled. A falling meteor starts 30 units up and
 * ahead of its landing spot and flashes a warning marker there until the player is close enough.
 * It then drops with rising speed and plays impact effects; a static one skips this. Both kinds
 * then keep their collider off while the player is invincible and deactivate once 57 units behind
 * the player.
 */
using UnityEngine;
using System.Collections;

public class MeteoriteController : MonoBehaviour {

	public PlayerController pc;
	private AudioSource audio;
	public BlockGenerator bg;
	public GameController gc;

	public Transform player;
	public Transform warning;

	public ParticleSystem dirt;
	public ParticleSystem fire;

	public AudioClip hitSFX;
	public bool isStatic;

	void Awake() {
		// References come from Prefab.Instance, replacing any set in the inspector.
		gc = Prefab.Instance.gc;
		bg = Prefab.Instance.bg;
		player = Prefab.Instance.player;
		pc = Prefab.Instance.pc;
		bc = GetComponent<BoxCollider> ();
		audio = GetComponent<AudioSource> ();
	}

	private BoxCollider bc;


	void OnEnable() {
		StartCoroutine(MoveTo ());
	}

	void OnDisable() {
	}

	public IEnumerator MoveTo() {
		if (bc == null) {
			yield break;
		}
		if (!isStatic) {
			int direction = 1;
			// Range(0, 3) yields 0, 1 or 2, so the side offset is -1 one time in three and 0
			// otherwise.
			if (Random.Range (0, 3) == 1) {
				direction = -1;
			} else {
				direction = 0;
			}
			fire.Play ();
			Vector3 from = transform.position + new Vector3 (30, 30, 30 * direction);
			Vector3 to = transform.position;


			transform.position = from;
			warning.position = to;

			float distance = transform.position.x - player.localPosition.x + 17;
			// For a moveSpeed of 40 this is 45.2, so the fall starts once the gap measured in the
			// loop is below 55.2.
			float dropDistance = 1.13f * pc.moveSpeed;

			while (distance >= dropDistance + 10) {
				if (warning.gameObject.active) {
					warning.gameObject.active = false;
				} else {
					warning.gameObject.active = true;
				}
				distance = transform.position.x - 30 - player.localPosition.x + 17;
				yield return new WaitForFixedUpdate ();
			}
			float velocity = 0.2f;
			while (transform.position.y > 1.5f) {
				warning.position = to;
				if (warning.gameObject.active) {
					warning.gameObject.active = false;
				} else {
					warning.gameObject.active = true;
				}
				transform.position = Vector3.MoveTowards (transform.position, to, velocity);
				transform.position += new Vector3 (-velocity, -velocity, velocity * (-direction));
				velocity += Time.deltaTime * 0.2f;
				yield return new WaitForFixedUpdate ();
			}
			warning.gameObject.active = false;
			dirt.Play ();
			audio.PlayOneShot (hitSFX);
			CameraFollow.Instance.ShakeScreen (0.35f, 0.2f);
		}
		while (transform.position.x > player.localPosition.x - 17 - 40) {
			if (pc.invinsible) {
				bc.enabled = false;
			} else {
				bc.enabled = true;
			}
			yield return new WaitForEndOfFrame ();
		}
		gameObject.active = false;
	}
}
