/*
 * Drives two cars side by side along the x axis at a shared forward speed, each sliding sideways
 * on z in one of two directions that a press toggles. Start picks both cars by the saved CarID and
 * caches their renderers and transforms, which the later blink and visibility coroutines rely on.
 * FixedUpdate runs Movement every physics step while isDead is false. Crashes and running out of
 * gas slow the cars and schedule ResetTimeScale, which zeroes their motion and shows the result.
 * Resurection starts Dash, which turns off collisions and boosts speed, then hands back through
 * DeactiveInvinsibleMode and ActiveCollision.
 */
using System;
using System.Collections;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
	private void Start()
	{
		// Cached once for LeftDown and RightDown; the crash, out-of-gas and invisibility code
		// reads the Mode key again each time instead.
		this.mode = PlayerPrefs.GetInt("Mode", 0);
		this.cam = Camera.main;
		this.L_Cars = this.cc.L_cars;
		this.R_Cars = this.cc.R_cars;
		// The same index selects the matching car in both lists, so both sides show the same
		// model.
		int carID = PlayerPrefs.GetInt("CarID", 0);
		this.L_Car = this.L_Cars[carID];
		this.R_Car = this.R_Cars[carID];
		// Blink, VisibleMode and InvisibleMode toggle these arrays in place, looping over
		// leftMesh's length and using the same index in rightMesh.
		this.leftMesh = this.L_Car.GetComponentsInChildren<MeshRenderer>();
		this.rightMesh = this.R_Car.GetComponentsInChildren<MeshRenderer>();
		this.L_smoke.gameObject.active = true;
		this.R_smoke.gameObject.active = true;
		this._leftTransform = this.rbLeft.transform;
		this._rightTransform = this.rbRight.transform;
		this.isReady = true;
		this.L_BoxCollider.enabled = true;
		this.R_BoxCollider.enabled = true;
		this.moveSpeed = this.gc.moveSpeed;
		this.gc.L_Animator.enabled = false;
		this.gc.R_Animator.enabled = false;
		this._leftTransform.gameObject.active = true;
		this._rightTransform.gameObject.active = true;
		// The cars start mirrored about z = 0, at 6.3 and -6.3.
		this._leftTransform.localPosition = new Vector3(0f, 1.26f, 6.3f);
		this._rightTransform.localPosition = new Vector3(0f, 1.26f, -6.3f);
		// If the right car's x is NaN, it is placed at the left car's x with a z of -3.
		if (float.IsNaN(this._rightTransform.localPosition.x))
		{
			this._rightTransform.localPosition = new Vector3(this._leftTransform.localPosition.x, 1.26f, -3f);
		}
		// From here gc is the controller held by Prefab.Instance, and moveSpeed is read again from
		// it so the two agree.
		this.gc = Prefab.Instance.gc;
		this.moveSpeed = this.gc.moveSpeed;
		// Bullet time runs at start only while quests are active; otherwise its touch text is
		// hidden.
		if (Quest.Instance.currentQuests.Count != 0)
		{
			BulletTime.Instance.StartBulletTime(3f, 0.2f, 0.5f);
		}
		else
		{
			BulletTime.Instance.touchText.active = false;
		}
		this.rightCarsHolder.transform.localScale = (this.leftCarsHolder.transform.localScale = Vector3.one);
		this.L_smoke2.gameObject.active = true;
		this.R_smoke2.gameObject.active = true;
	}

	/// <summary>
	/// Ramps moveSpeed up from 0 by 1 per frame, updating the speed clock each frame; a target of
	/// 30 takes 30 frames, and the final assignment lands on the exact target even when it is not a
	/// whole number.
	/// </summary>
	private IEnumerator Accelerate()
	{
		this.moveSpeed = 0f;
		while (this.moveSpeed < this.gc.moveSpeed)
		{
			this.moveSpeed += 1f;
			base.StartCoroutine(this.gc.speedClock.UpdateSpeed((int)this.moveSpeed));
			yield return null;
		}
		this.moveSpeed = this.gc.moveSpeed;
		base.StartCoroutine(this.gc.speedClock.UpdateSpeed((int)this.moveSpeed));
		yield break;
	}

	/// <summary>
	/// Runs by name through Invoke after a crash or running out of gas. Restoring time scale 1 ends
	/// any bullet time, and clearing isOutOfGas lets the out-of-gas path run again.
	/// </summary>
	private void ResetTimeScale()
	{
		this.rbRight.velocity = (this.rbLeft.velocity = Vector3.zero);
		this.rbRight.angularVelocity = (this.rbLeft.angularVelocity = Vector3.zero);
		Time.timeScale = 1f;
		this.sm.Player_Stop();
		this.gc.ShowResult();
		this.isOutOfGas = false;
	}

	/// <summary>
	/// Waits one frame, then takes 1 off the right car's x velocity each frame until it is no
	/// longer positive; from 25 that takes 25 frames.
	/// </summary>
	private IEnumerator R_Stop()
	{
		yield return null;
		while (this.rbRight.velocity.x > 0f)
		{
			this.rbRight.velocity -= new Vector3(1f, 0f, 0f);
			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// Mirror of R_Stop for the left car.
	/// </summary>
	private IEnumerator L_Stop()
	{
		yield return null;
		while (this.rbLeft.velocity.x > 0f)
		{
			this.rbLeft.velocity -= new Vector3(1f, 0f, 0f);
			yield return null;
		}
		yield break;
	}

	public void L_OutOfGas()
	{
		// The flag makes this run once even if both cars run out, until ResetTimeScale clears it.
		if (this.isOutOfGas)
		{
			return;
		}
		this.isOutOfGas = true;
		if (PlayerPrefs.GetInt("Mode", 0) == 4)
		{
			base.StartCoroutine(this.VisibleMode());
		}
		this.sm.Player_PlaySFX(2, false);
		// With isDead set, Movement stops writing velocities and skips its raycasts, so the two
		// stop coroutines can slow both cars.
		this.isDead = true;
		base.StartCoroutine(this.R_Stop());
		base.StartCoroutine(this.L_Stop());
		base.Invoke("ResetTimeScale", 0.7f);
	}

	/// <summary>
	/// Same steps as L_OutOfGas; either side stops both cars.
	/// </summary>
	public void R_OutOfGas()
	{
		if (this.isOutOfGas)
		{
			return;
		}
		this.isOutOfGas = true;
		if (PlayerPrefs.GetInt("Mode", 0) == 4)
		{
			base.StartCoroutine(this.VisibleMode());
		}
		this.sm.Player_PlaySFX(2, false);
		this.isDead = true;
		base.StartCoroutine(this.R_Stop());
		base.StartCoroutine(this.L_Stop());
		base.Invoke("ResetTimeScale", 0.7f);
	}

	/// <summary>
	/// Only the other car is slowed. The crashed left car gets smoke and an upward impulse of 9 at
	/// a point one unit along -x from its local position, and the result follows 0.7 s later.
	/// </summary>
	public void L_Crash()
	{
		if (PlayerPrefs.GetInt("Mode", 0) == 4)
		{
			base.StartCoroutine(this.VisibleMode());
		}
		BulletTime.Instance.StartBulletTime(1f, 0.3f);
		this.sm.Player_PlaySFX(1, false);
		base.StartCoroutine(this.R_Stop());
		this.L_smoke2.Play();
		this.rbLeft.AddForceAtPosition(Vector3.up * 9f, this._leftTransform.localPosition - new Vector3(1f, 0f, 0f), ForceMode.Impulse);
		base.Invoke("ResetTimeScale", 0.7f);
	}

	/// <summary>
	/// Mirror of L_Crash for the right car, except that the result waits 1 s instead of 0.7 s.
	/// </summary>
	public void R_Crash()
	{
		if (PlayerPrefs.GetInt("Mode", 0) == 4)
		{
			base.StartCoroutine(this.VisibleMode());
		}
		BulletTime.Instance.StartBulletTime(1f, 0.3f);
		this.sm.Player_PlaySFX(1, false);
		base.StartCoroutine(this.L_Stop());
		this.R_smoke2.Play();
		this.rbRight.AddForceAtPosition(Vector3.up * 9f, this._rightTransform.localPosition - new Vector3(1f, 0f, 0f), ForceMode.Impulse);
		base.Invoke("ResetTimeScale", 1f);
	}

	/// <summary>
	/// Invoked one second after DeactiveInvinsibleMode. It ends the invincible window by letting
	/// layers 9 and 11 collide again, and it reactivates either car if it is inactive.
	/// </summary>
	private void ActiveCollision()
	{
		this.invinsible = false;
		Physics.IgnoreLayerCollision(9, 11, false);
		if (!this.L_Car.active)
		{
			Handle.SetActiveSafe(this.L_Car, true);
		}
		if (!this.R_Car.active)
		{
			Handle.SetActiveSafe(this.R_Car, true);
		}
	}

	/// <summary>
	/// Invoked 3 s after Dash's boost starts.
	/// </summary>
	private void DeactiveInvinsibleMode()
	{
		base.Invoke("ActiveCollision", 1f);
		// Setting moveSpeed to the saved speed first means DecreaseSpeed's loop starts at its
		// target; for example, with 30 saved, the dash speed of 70 becomes 30 at once.
		this.moveSpeed = this.speed;
		base.StartCoroutine(this.DecreaseSpeed(this.speed));
		this.L_Dash.Stop();
		this.R_Dash.Stop();
		this.L_Dash2.Stop();
		this.R_Dash2.Stop();
		// isVisible is forced true first, so in mode 4 InvisibleMode always runs its blink here
		// and ends with the cars hidden.
		this.isVisible = true;
		if (PlayerPrefs.GetInt("Mode", 0) == 4)
		{
			base.StartCoroutine(this.InvisibleMode());
		}
		// Dash froze all rotation; now only x and z rotation stay frozen, which leaves yaw free
		// for Movement's steering tilt, and that tilt restarts from zero.
		this.rbRight.constraints = RigidbodyConstraints.None;
		this.rbLeft.constraints = RigidbodyConstraints.None;
		this.rbRight.constraints = (RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ);
		this.rbLeft.constraints = (RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ);
		this.rotVelLeft = 0f;
		this.rotVelRight = 0f;
		base.StartCoroutine(this.sm.Player_PlaySFX(2f));
	}

	/// <summary>
	/// Lowers moveSpeed by 0.1 per frame, updating the speed clock, until it is no longer above
	/// speed; going from 70 to 30 takes about 400 frames. When moveSpeed is already at or below
	/// speed, it only sets the value.
	/// </summary>
	private IEnumerator DecreaseSpeed(int speed)
	{
		while (this.moveSpeed > speed)
		{
			this.moveSpeed -= 0.1f;
			base.StartCoroutine(this.gc.speedClock.UpdateSpeed((int)this.moveSpeed));
			yield return null;
		}
		this.moveSpeed = speed;
		yield break;
	}

	/// <summary>
	/// Slides both cars forward 0.5 along x per frame until the left car reaches pinnedPos's x,
	/// then snaps both to that x; from Dash's start 20 units behind, that is about 40 frames.
	/// </summary>
	private IEnumerator GetToPosition()
	{
		while (this._leftTransform.localPosition.x < this.pinnedPos.localPosition.x)
		{
			this._leftTransform.localPosition += new Vector3(0.5f, 0f, 0f);
			this._rightTransform.localPosition += new Vector3(0.5f, 0f, 0f);
			yield return null;
		}
		this._leftTransform.localPosition = new Vector3(this.pinnedPos.localPosition.x, this._leftTransform.localPosition.y, this._leftTransform.localPosition.z);
		this._rightTransform.localPosition = new Vector3(this.pinnedPos.localPosition.x, this._rightTransform.localPosition.y, this._rightTransform.localPosition.z);
		yield break;
	}

	private IEnumerator Dash()
	{
		// Layers 9 and 11 stay unable to collide until ActiveCollision, which runs 4 s after the
		// boost below.
		Physics.IgnoreLayerCollision(9, 11, true);
		UnityEngine.Object.Instantiate(this.blowFX, this.rbLeft.transform.position, Quaternion.identity);
		UnityEngine.Object.Instantiate(this.blowFX, this.rbRight.transform.position, Quaternion.identity);
		yield return new WaitForSeconds(0.5f);
		this.sm.Player_PlaySFX(4, false);
		this.invinsible = true;
		// The current speed is saved truncated to an int for DeactiveInvinsibleMode to restore;
		// for example, 32.7 becomes 32.
		this.speed = (int)this.moveSpeed;
		this.moveSpeed = 70f;
		base.StartCoroutine(this.gc.speedClock.UpdateSpeed((int)this.moveSpeed));
		this.L_Dash.Play();
		this.R_Dash.Play();
		this.L_Dash2.Play();
		this.R_Dash2.Play();
		IEnumerator co = CameraFollow.Instance.Shake(0.15f, 3f);
		base.StartCoroutine(co);
		BulletTime.Instance.StartBulletTime(1f, 0.2f, 1.7f);
		// Counted from here: blinking runs from 2.5 s to 4 s, DeactiveInvinsibleMode runs at 3 s,
		// and collisions return at 4 s.
		base.Invoke("DeactiveInvinsibleMode", 3f);
		base.StartCoroutine(this.Blink(1.5f, 2.5f));
		// Clearing isDead lets Movement drive the cars again. They restart 20 units behind
		// pinnedPos at z ±5.5, with all rotation frozen.
		this.isDead = false;
		this._leftTransform.localPosition = new Vector3(this.pinnedPos.transform.localPosition.x - 20f, 1.26f, 5.5f);
		this._rightTransform.localPosition = new Vector3(this.pinnedPos.transform.localPosition.x - 20f, 1.26f, -5.5f);
		base.StartCoroutine(this.GetToPosition());
		this._leftTransform.localEulerAngles = new Vector3(0f, 0f, 0f);
		this._rightTransform.localEulerAngles = new Vector3(0f, 0f, 0f);
		this.rbRight.constraints = RigidbodyConstraints.FreezeRotation;
		this.rbLeft.constraints = RigidbodyConstraints.FreezeRotation;
		// Both steering toggles return to their starting state; see LeftDown for how each pair
		// stays matched.
		this.velLeft = -1f;
		this.velRight = 1f;
		this.rotVelLeft = 0f;
		this.rotVelRight = 0f;
		this.leftCollide = false;
		this.rightCollide = false;
		this.moveLeft = false;
		this.moveRight = false;
		yield break;
	}

	/// <summary>
	/// After waiting wait seconds, flips all renderers of both cars on or off on every physics step
	/// for sec seconds, keyed on the first left renderer. It then leaves them all on and clears
	/// gc.isResurected. If each step subtracts 0.02, a sec of 1.5 gives 75 flips.
	/// </summary>
	public IEnumerator Blink(float sec, float wait)
	{
		yield return new WaitForSeconds(wait);
		while (sec > 0f)
		{
			if (this.leftMesh[0].enabled)
			{
				for (int i = 0; i < this.leftMesh.Length; i++)
				{
					this.rightMesh[i].enabled = (this.leftMesh[i].enabled = false);
				}
			}
			else
			{
				for (int j = 0; j < this.leftMesh.Length; j++)
				{
					this.rightMesh[j].enabled = (this.leftMesh[j].enabled = true);
				}
			}
			sec -= Time.deltaTime;
			yield return this.fixedUpdate;
		}
		for (int k = 0; k < this.leftMesh.Length; k++)
		{
			this.rightMesh[k].enabled = (this.leftMesh[k].enabled = true);
		}
		this.gc.isResurected = false;
		yield break;
	}

	/// <summary>
	/// Runs only when the cars are marked invisible. Setting isVisible at once keeps a second call
	/// from starting another blink; the renderers flip every frame for 1 s and are left on.
	/// </summary>
	public IEnumerator VisibleMode()
	{
		if (!this.isVisible)
		{
			this.isVisible = true;
			float timer = 1f;
			while (timer > 0f)
			{
				if (this.leftMesh[0].enabled)
				{
					for (int i = 0; i < this.leftMesh.Length; i++)
					{
						this.rightMesh[i].enabled = (this.leftMesh[i].enabled = false);
					}
				}
				else
				{
					for (int j = 0; j < this.leftMesh.Length; j++)
					{
						this.rightMesh[j].enabled = (this.leftMesh[j].enabled = true);
					}
				}
				timer -= Time.deltaTime;
				yield return null;
			}
			for (int k = 0; k < this.leftMesh.Length; k++)
			{
				this.rightMesh[k].enabled = (this.leftMesh[k].enabled = true);
			}
		}
		yield break;
	}

	/// <summary>
	/// Counterpart of VisibleMode: runs only while isVisible is true, flips the renderers every
	/// frame for 1.5 s and leaves them all off.
	/// </summary>
	public IEnumerator InvisibleMode()
	{
		if (this.isVisible)
		{
			this.isVisible = false;
			float timer = 1.5f;
			while (timer > 0f)
			{
				if (this.leftMesh[0].enabled)
				{
					for (int i = 0; i < this.leftMesh.Length; i++)
					{
						this.rightMesh[i].enabled = (this.leftMesh[i].enabled = false);
					}
				}
				else
				{
					for (int j = 0; j < this.leftMesh.Length; j++)
					{
						this.rightMesh[j].enabled = (this.leftMesh[j].enabled = true);
					}
				}
				timer -= Time.deltaTime;
				yield return null;
			}
			for (int k = 0; k < this.leftMesh.Length; k++)
			{
				this.rightMesh[k].enabled = (this.leftMesh[k].enabled = false);
			}
		}
		yield break;
	}

	/// <summary>
	/// Plays a sound and starts Dash, which does the work of bringing the cars back.
	/// </summary>
	public void Resurection()
	{
		this.sm.Player_PlaySFX(3, false);
		Log.Instance.resurectTime = 1;
		base.StartCoroutine(this.Dash());
	}

	/// <summary>
	/// The A and D keys press the same toggles as LeftDown and RightDown.
	/// </summary>
	private void KeyInput()
	{
		if (Input.GetKeyDown("a"))
		{
			this.LeftDown();
		}
		if (Input.GetKeyDown("d"))
		{
			this.RightDown();
		}
	}

	/// <summary>
	/// Movement runs in the physics step only once both rigidbodies exist.
	/// </summary>
	private void FixedUpdate()
	{
		if (this.rbLeft != null && this.rbRight != null)
		{
			this.Movement();
		}
	}

	/// <summary>
	/// Each press flips one car's sideways direction. velLeft is 1 exactly when moveLeft is true,
	/// while for the right car velRight is 1 exactly when moveRight is false. In mode 3 with
	/// EyeInTheSkyMode.isReverve set, this method toggles the right car instead.
	/// </summary>
	public void LeftDown()
	{
		if (EyeInTheSkyMode.isReverve && this.mode == 3)
		{
			if (this.velRight == 1f)
			{
				this.moveRight = true;
				this.velRight = -1f;
				return;
			}
			this.moveRight = false;
			this.velRight = 1f;
			return;
		}
		else
		{
			if (this.velLeft == -1f)
			{
				this.moveLeft = true;
				this.velLeft = 1f;
				return;
			}
			this.moveLeft = false;
			this.velLeft = -1f;
			return;
		}
	}

	/// <summary>
	/// Mirror of LeftDown: it normally toggles the right car, but toggles the left car under the
	/// same mode-3 reversal.
	/// </summary>
	public void RightDown()
	{
		if (EyeInTheSkyMode.isReverve && this.mode == 3)
		{
			if (this.velLeft == -1f)
			{
				this.moveLeft = true;
				this.velLeft = 1f;
				return;
			}
			this.moveLeft = false;
			this.velLeft = -1f;
			return;
		}
		else
		{
			if (this.velRight == 1f)
			{
				this.moveRight = true;
				this.velRight = -1f;
				return;
			}
			this.moveRight = false;
			this.velRight = 1f;
			return;
		}
	}

	/// <summary>
	/// Sets leftCollide when a collider tagged Wall lies within 2 units along z in the given
	/// direction; it never does so while isDead.
	/// </summary>
	private void L_RayCast(int direction)
	{
		RaycastHit raycastHit;
		Ray ray = new Ray(this.rbLeft.transform.position + new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, direction));
		if (!this.isDead && Physics.Raycast(ray, out raycastHit, 2f) && raycastHit.collider.tag == "Wall")
		{
			this.leftCollide = true;
		}
	}

	/// <summary>
	/// Same check as L_RayCast, for the right car.
	/// </summary>
	private void R_RayCast(int direction)
	{
		RaycastHit raycastHit;
		Ray ray = new Ray(this.rbRight.transform.position + new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, direction));
		if (!this.isDead && Physics.Raycast(ray, out raycastHit, 2f) && raycastHit.collider.tag == "Wall")
		{
			this.rightCollide = true;
		}
	}

	/// <summary>
	/// Forward speed goes on x and sideways speed on z; for example, steerSpeed 18 and velLeft -1
	/// move the left car toward -z at 18 units per second.
	/// </summary>
	private void Movement()
	{
		if (!this.isDead)
		{
			this.rbLeft.velocity = new Vector3(this.moveSpeed, 0f, this.velLeft * this.steerSpeed);
			this.rbRight.velocity = new Vector3(this.moveSpeed, 0f, this.velRight * this.steerSpeed);
			// Cleared on each step so that only this step's raycasts decide them.
			this.leftCollide = false;
			this.rightCollide = false;
			// Each car probes toward +z when at or beyond its lane mark (5.5 for the left car,
			// -5.5 for the right) and toward -z otherwise, whatever its direction of travel.
			if (this._leftTransform.localPosition.z >= 5.5f)
			{
				this.L_RayCast(1);
			}
			if (this._leftTransform.localPosition.z < 5.5f)
			{
				this.L_RayCast(-1);
			}
			if (this._rightTransform.localPosition.z >= -5.5f)
			{
				this.R_RayCast(1);
			}
			if (this._rightTransform.localPosition.z < -5.5f)
			{
				this.R_RayCast(-1);
			}
			// Without a wall hit, yaw moves 0.05 per step toward ±0.3 radians (about 17 degrees)
			// on the side the car is heading, so its nose turns that way; going from -0.3 to 0.3
			// takes 12 steps. The rotation applied is the previous step's value. A wall hit
			// straightens the car at once.
			if (!this.leftCollide)
			{
				if (this.moveLeft)
				{
					this.rbLeft.rotation = Quaternion.EulerAngles(0f, this.rotVelLeft, 0f);
					this.rotVelLeft -= 0.05f;
					if (this.rotVelLeft < -0.3f)
					{
						this.rotVelLeft = -0.3f;
					}
				}
				else
				{
					this.rbLeft.rotation = Quaternion.EulerAngles(0f, this.rotVelLeft, 0f);
					this.rotVelLeft += 0.05f;
					if (this.rotVelLeft > 0.3f)
					{
						this.rotVelLeft = 0.3f;
					}
				}
			}
			else
			{
				this.rotVelLeft = 0f;
				this.rbLeft.rotation = Quaternion.EulerAngles(0f, this.rotVelLeft, 0f);
			}
			if (!this.rightCollide)
			{
				// moveRight is read the opposite way from moveLeft, matching how velRight is
				// paired with it.
				if (!this.moveRight)
				{
					this.rbRight.rotation = Quaternion.EulerAngles(0f, this.rotVelRight, 0f);
					this.rotVelRight -= 0.05f;
					if (this.rotVelRight < -0.3f)
					{
						this.rotVelRight = -0.3f;
						return;
					}
				}
				else
				{
					this.rbRight.rotation = Quaternion.EulerAngles(0f, this.rotVelRight, 0f);
					this.rotVelRight += 0.05f;
					if (this.rotVelRight > 0.3f)
					{
						this.rotVelRight = 0.3f;
						return;
					}
				}
			}
			else
			{
				this.rotVelRight = 0f;
				this.rbRight.rotation = Quaternion.EulerAngles(0f, this.rotVelRight, 0f);
			}
		}
	}

	[HideInInspector]
	public bool isReady;

	public SoundManagement sm;

	public ChooseCar cc;

	public Rigidbody rbLeft;

	public Rigidbody rbRight;

	public ParticleSystem blowFX;

	private GameObject[] L_Cars;

	private GameObject[] R_Cars;

	public BoxCollider L_BoxCollider;

	public BoxCollider R_BoxCollider;

	public BlockGenerator bg;

	private GameObject L_Car;

	private GameObject R_Car;

	public GameController gc;

	private Camera cam;

	public ParticleSystem L_smoke;

	public ParticleSystem R_smoke;

	public ParticleSystem L_smoke2;

	public ParticleSystem R_smoke2;

	public ParticleSystem L_Dash;

	public ParticleSystem R_Dash;

	public ParticleSystem L_Dash2;

	public ParticleSystem R_Dash2;

	/// <summary>
	/// Sideways speed in units per second once multiplied by velLeft or velRight.
	/// </summary>
	[SerializeField]
	public float steerSpeed = 18f;

	[HideInInspector]
	public bool leftCollide;

	[HideInInspector]
	public bool rightCollide;

	/// <summary>
	/// While true, Movement and the raycasts do nothing; running out of gas sets it and Dash clears
	/// it.
	/// </summary>
	[HideInInspector]
	public bool isDead;

	[HideInInspector]
	public bool L_isDead;

	[HideInInspector]
	public bool R_isDead;

	/// <summary>
	/// Set when the dash boost starts and cleared by ActiveCollision.
	/// </summary>
	[HideInInspector]
	public bool invinsible;

	public Transform pinnedPos;

	/// <summary>
	/// Forward speed along x used by Movement; Dash raises it to 70 for the boost.
	/// </summary>
	[HideInInspector]
	public float moveSpeed;

	private float rotVelLeft;

	private float rotVelRight;

	/// <summary>
	/// Sideways direction multipliers, only ever set to ±1 and scaled by steerSpeed in Movement.
	/// </summary>
	private float velLeft = -1f;

	private float velRight = 1f;

	private bool moveLeft;

	private bool moveRight;

	private int mode;

	private int screenWidth;

	private Transform _leftTransform;

	private Transform _rightTransform;

	private MeshRenderer[] leftMesh;

	private MeshRenderer[] rightMesh;

	public GameObject leftCarsHolder;

	public GameObject rightCarsHolder;

	/// <summary>
	/// Guards the out-of-gas path against running twice before ResetTimeScale.
	/// </summary>
	private bool isOutOfGas = false;

	/// <summary>
	/// Speed saved by Dash before the boost.
	/// </summary>
	private int speed;

	private bool L_canChangeLane;

	private bool R_canChangeLane;

	/// <summary>
	/// A single instance reused by every step of Blink.
	/// </summary>
	private WaitForFixedUpdate fixedUpdate = new WaitForFixedUpdate();

	/// <summary>
	/// Whether the cars are meant to be shown; VisibleMode and InvisibleMode run only when it
	/// differs from their target.
	/// </summary>
	private bool isVisible = true;
}
