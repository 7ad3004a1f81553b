/*
 * Routes the player car's physics contacts: triggers collect gas cans, boxes, coins and nitro
 * pickups, and a solid hit on a Block ends the run. Side-specific effects depend on whether this
 * object is tagged LeftPlayer or RightPlayer, and rewards go through gc before ShowCurrentCoin
 * refreshes the display.
 */
using UnityEngine;

public class CollideDetection : MonoBehaviour
{
	public SoundManagement sm;
	public PlayerController pc;	
	public BlockGenerator bg;
	public GameController gc;    
	public Rigidbody rb;

    void Start()
	{

	}
    void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.CompareTag("Gas"))
		{
			if(gameObject.CompareTag("LeftPlayer"))
			{
				sm.Item_PlaySFX(5);
				other.GetComponent<GasCan>().Collect();
				// Sets the left side's gas-can flag on bg after the pickup.
				bg.L_CanGenerateGasCan = true;
			}
			else
			if (gameObject.CompareTag("RightPlayer"))
			{
				sm.Item_PlaySFX(5);
				bg.R_CanGenerateGasCan = true;
				other.GetComponent<GasCan>().Collect();
			}
		}
		else
		if (other.gameObject.CompareTag("WoodenBox"))
		{
			// A box pays a flat 10 coins and shows a +10 notice; the box itself is not hidden
			// here.
			Log.Instance.boxCount++;
            sm.Item_PlaySFX(6);
            int amount = 10;
	        gc.UpdateCoin(amount);

	        ShowCurrentCoin.Instance.UpdateCoin(gc.totalCoin);
            StartCoroutine(Notification.Instance.ShowMessage("+ " + amount));
		}
		else
        if (other.gameObject.CompareTag("Coin-2"))
		{
			sm.Item_PlaySFX(10);
			gc.UpdateCoin(1);
			other.gameObject.SetActive(false);
			ShowCurrentCoin.Instance.UpdateCoin(gc.totalCoin);
		}
		else
		if (other.gameObject.CompareTag("Coin-5"))
		{
			sm.Item_PlaySFX(10);
            gc.UpdateCoin(5);
			other.gameObject.SetActive(false);
			ShowCurrentCoin.Instance.UpdateCoin(gc.totalCoin);
		}
		else
        if (other.gameObject.CompareTag("NitroGreen"))
        {
			// The four pickup tags map to NitroBoost indices 0 to 3, with SlowDown using 3.
			StartCoroutine(gc.NitroBoost(0));
		}
		else
		if (other.gameObject.CompareTag("NitroYellow"))
		{
			StartCoroutine(gc.NitroBoost(1));
		}
		else
		if (other.gameObject.CompareTag("NitroRed"))
		{
			StartCoroutine(gc.NitroBoost(2));
		}
		else
		if (other.gameObject.CompareTag("SlowDown"))
        {
			StartCoroutine(gc.NitroBoost(3));
		}
	}

    void OnCollisionEnter(Collision other)
    {
        // isDead gates the handler, so only the first Block hit triggers a crash.
        if (other.gameObject.tag == "Block" && !pc.isDead)
        {
            int amount = 8;

            if(other.gameObject.name.Contains("Car10") || other.gameObject.name.Contains("Block"))
			{
                Log.Instance.crashFireTruck = 1;
			}

            AIController2 ai2 = other.gameObject.GetComponent<AIController2>();
            if(ai2 != null)
			{
                StartCoroutine(ai2.VisibleMode());
			}            

            rb.velocity = Vector3.zero;
            rb.freezeRotation = true;
            pc.isDead = true;
            // Setting stop before starting this shake ends any Shake already running at its next
            // step; the new one then clears stop, but returns at once if the old one is still
            // marked active.
            var shake = CameraFollow.Instance.Shake(0.30f, 0.25f);
            CameraFollow.Instance.stop = true;
            StartCoroutine(shake);
			if (gameObject.CompareTag("LeftPlayer"))
			{
			    pc.L_Crash(); 
            }
			
			if (gameObject.CompareTag("RightPlayer"))
			{
			    pc.R_Crash();
            }
			
            StartCoroutine(ShowCurrentCoin.Instance.HidePanel());
        }
    }
}
