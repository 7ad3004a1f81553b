/*
 * A collectable gas can that Tick checks against the player's pinned position. Once the player has
 * moved well past an uncollected can, the out-of-gas call for the side given by the can's x is
 * made. Collect stops that check and plays the animation, and invincibility hides the can.
 */
using UnityEngine;

public class GasCan : MonoBehaviour
{
	public PlayerController pc;

	public BlockGenerator bg;

	private Transform _transform;

	private Transform playerPos;

	private bool isActivated;

	[SerializeField]
	private Animator ani;

	private void Start()
	{
		_transform = base.transform;
		playerPos = pc.pinnedPos.transform;
	}

	private void OnEnable()
	{
		isActivated = true;
	}

	private void OnDisable()
	{
		isActivated = false;
	}

	public void Deactive()
	{
		base.gameObject.active = false;
	}

	public void Collect()
	{
		isActivated = false;
		ani.SetTrigger("Active");
	}

	public void Tick()
	{
		if (pc.invinsible)
		{
			if (isActivated)
			{
				base.gameObject.active = false;
			}
		}
		else
		{
			if (!isActivated)
			{
				return;
			}
			// Both positions carry the same 17 offset, so this fires when the player is more than
			// 10 units past the can, for example player 40 and can 12 give 23 > 22. A can above x
			// 17 means the left side, below 17 the right side, and exactly 17 neither.
			if (playerPos.localPosition.x - 17f > _transform.localPosition.x + 10f)
			{
				if (_transform.localPosition.x - 17f > 0f && !pc.isDead)
				{
					pc.L_OutOfGas();
				}
				if (_transform.localPosition.x - 17f < 0f && !pc.isDead)
				{
					pc.R_OutOfGas();
				}
			}
		}
	}
}
