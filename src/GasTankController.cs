/*
 * Drives two ten-segment gas gauges, left and right, which drain together by one segment per timer
 * tick. L_AddGas and R_AddGas refill one side and restart the shared timer. A level below zero
 * kills the player through that side's out-of-gas call, and while the player is dead both gauges
 * are kept full.
 */
using UnityEngine;
using UnityEngine.UI;

public class GasTankController : MonoBehaviour
{
	public PlayerController pc;

	public Texture emptyTank;

	public RawImage[] R_GasLevel;

	public RawImage[] L_GasLevel;

	[SerializeField]
	private float decRate = 1f;

	private int tankSize = 100;

	/// <summary>
	/// This is the index of the highest lit segment: 9 is full with ten images, and -1 follows the
	/// last drain.
	/// </summary>
	public int L_CurrentLevel = 9;

	public int R_CurrentLevel = 9;

	private float timer = 1f;

	private void Start()
	{
	}

	public void L_AddGas()
	{
		L_CurrentLevel = 9;
		L_UpdateTank(L_CurrentLevel);
		timer = 1f;
	}

	private void L_UpdateTank(int level)
	{
		bool isLow = false;
		if (level < 3)
		{
			isLow = true;
		}
		// Segments above level are hidden first. Below 3, all visible segments use emptyTank;
		// otherwise they copy segment 9's texture. Segment 9 is only drawn when the level is 9,
		// which is never low, so it keeps the full texture as the reference.
		for (int i = level + 1; i < L_GasLevel.Length; i++)
		{
			L_GasLevel[i].gameObject.active = false;
		}
		for (; level >= 0; level--)
		{
			L_GasLevel[level].gameObject.active = true;
			if (isLow)
			{
				L_GasLevel[level].texture = emptyTank;
			}
			else
			{
				L_GasLevel[level].texture = L_GasLevel[9].texture;
			}
		}
	}

	public void R_AddGas()
	{
		R_CurrentLevel = 9;
		R_UpdateTank(R_CurrentLevel);
		timer = 1f;
	}

	private void R_UpdateTank(int level)
	{
		bool isLow = false;
		if (level < 3)
		{
			isLow = true;
		}
		for (int i = level + 1; i < R_GasLevel.Length; i++)
		{
			R_GasLevel[i].gameObject.active = false;
		}
		for (; level >= 0; level--)
		{
			R_GasLevel[level].gameObject.active = true;
			if (isLow)
			{
				R_GasLevel[level].texture = emptyTank;
			}
			else
			{
				R_GasLevel[level].texture = R_GasLevel[9].texture;
			}
		}
	}

	private void Update()
	{
		if (!pc.isDead)
		{
			if (!(timer > 0f))
			{
				timer = 1f;
				// While either tank is at 0, the next tick waits 4 seconds instead of 1.
				if (R_CurrentLevel == 0 || L_CurrentLevel == 0)
				{
					timer = 4f;
				}
				if (L_CurrentLevel < 0)
				{
					pc.isDead = true;
					pc.L_OutOfGas();
				}
				if (R_CurrentLevel < 0)
				{
					pc.isDead = true;
					pc.R_OutOfGas();
				}
				// Post-decrement draws the current level and then lowers it. Level 0 is drawn as
				// one segment, becomes -1, and the next tick kills the player.
				L_UpdateTank(L_CurrentLevel--);
				R_UpdateTank(R_CurrentLevel--);
			}
			else
			{
				timer -= Time.deltaTime;
			}
		}
		else
		{
			R_CurrentLevel = 9;
			R_UpdateTank(9);
			L_CurrentLevel = 9;
			L_UpdateTank(9);
		}
	}
}
