/*
 * Places one board from `boards` per distance segment along the player's x path, then recycles it.
 * SetUp waits for the game to start and for the player to reach segment `last`, then drops the
 * holder at a random offset in that segment and picks a board. Deactive waits until the player
 * passes the holder, hides both and restarts SetUp, so the two coroutines alternate in a single
 * chain. `lastChoice` and `count` carry state between cycles to limit repeated board types.
 */
using UnityEngine;
using System.Collections;

public class DashBoard : MonoBehaviour
{
	public GameController gc;

	private GameObject holder;

	public GameObject[] boards;

	public Transform player;

	private Transform holderTransform;

	private int count = 0;

	private int last = 0;

	[SerializeField]
	public int distance = 666;

	[SerializeField]
	public int delta = 250;

	private string choice = "null";

	private string lastChoice = "null";

	private int lastPos = 500;

	void Start()
	{
		holder = transform.GetChild(0).gameObject;
		holder.active = false ;
		
		holderTransform = holder.transform;
		
		StartCoroutine(SetUp());
	}

	private IEnumerator SetUp()
	{
		while(!GameController.GAME_STARTED){
			yield return null;
		}
		
		float playerPos = player.localPosition.x - 17; 
		
		// Applies only while distance still has its default; e.g. playerPos 4000 widens segments
		// to 999.
		if(distance == 666 && playerPos > 3333){
			distance = 999;
			delta = 550;	
		}

		int i = (int)playerPos / distance;

		// Polls each frame until the player's segment equals `last`; e.g. with distance 666,
		// playerPos 1400 gives i = 2.
		while(last != i){
			playerPos = player.localPosition.x - 17; 
			i = (int)playerPos / distance; 
			yield return null;
		}
		
		last = i + 1;

		int board = 0;
		int pos = 0;

		pos = Random.Range(200, distance - 150);

		holder.active = true;
		// Example: i = 2, pos = 300, distance 666 puts the holder at x = 1632.
		holderTransform.localPosition = new Vector3(i * distance + pos, 1.05f, 0);		
		
		do{
			board = Random.Range(0, boards.Length);
			
			// Index 3 is the "Slow" board and every other index counts as "Nitro"; after a Slow
			// cycle, index 3 is rerolled among 0–2.
			if(board != 3){
				this.choice = "Nitro";
			}
			else if(lastChoice.Equals("Slow")){
				this.choice = "Nitro";
				
				board = Random.Range(0, 3);
			}
			else {
				this.choice = "Slow";
			}
			
			// lastChoice changes only after the loop and count persists across cycles, so once
			// count reaches 2 the loop rerolls each frame until a pick differs from lastChoice,
			// which resets count to 0.
			if(lastChoice.Equals(this.choice)){
				count++;
			} 
			else {
				count = 0;
			}
			
			yield return null;
		}while(count >= 2);
		
		lastPos = pos;
		
		boards[board].active = true;
		
		StartCoroutine(Deactive(board));
		
		if(board != 3){
			lastChoice = "Nitro";
		} else {
			lastChoice = "Slow";
		}
	}

	private IEnumerator Deactive(int index)
	{
		// The board counts as passed when player x + 17 reaches holder x + 80.
		while(player.transform.localPosition.x + 17 < holderTransform.localPosition.x + 80){
			yield return null;
		}
		
		holder.active = false;
		boards[index].active = false;
		
		StartCoroutine(SetUp());
	}

}
