/*
 * Lets the player pick or buy one of several maps, each costing 1000 coins, with unlock flags and
 * the coin balance kept in PlayerPrefs. Init rebuilds the unlock array and price labels, and
 * Purchase spends coins and then refreshes them. Select stores the chosen map and reinitialises
 * the road generator and menu scenery.
 */
using UnityEngine;
using TMPro;

public class MapSelector : MonoBehaviour {

	public GameObject mapPanel, detail, menu;

	public TextMeshProUGUI[] require;

	public SideWayGenerator swg;

	public MenuScenary ms;

	private int[] maps;
	private int index;

	public Container cont;

	public TextMeshProUGUI currentCoin;

	void Start() {
		maps = new int[require.Length];
		Init ();
		StartCoroutine(cont.ToPosition (PlayerPrefs.GetInt ("Map", 0)));
	}

	private void Init() {
		// Map 0 is always unlocked and never read from PlayerPrefs; the loop stops before index 0,
		// so require[0] keeps its own text.
		maps [0] = 1;
		for (int i = 1; i < maps.Length; i++) {
			maps [i] = 0;
		}
		for (int i = maps.Length - 1; i > 0; i--) {
			string key = "Map" + i;
			maps[i] = PlayerPrefs.GetInt(key, maps[i]);
			if (maps[i] == 0) {
				require [i].text = 1000 + "<size=37><sprite=0>";
			} else {
				require [i].text = "Play Now";
			}
		}
	}

	public void Open() {
		if (GameController.GAME_STARTED) {
			return;
		}
		OtherSFXPlayer.ClickSFX ();
		mapPanel.active = true;
		menu.active = false;
		StartCoroutine(cont.ToPosition (PlayerPrefs.GetInt ("Map", 0)));
	}

	public void Select(int index) {
		if (GameController.GAME_STARTED) {
			return;
		}
		OtherSFXPlayer.PlaySFX (5);
		PlayerPrefs.SetInt ("Map", index);
		swg.Init ();
		ms.Init (index);
		Close ();
	}

	public void Purchase(int mapIndex) {
		if (maps [mapIndex] == 0) {
			OtherSFXPlayer.PlaySFX (4);
			if (PlayerPrefs.GetInt ("Coin", 0) >= 1000) {
				PlayerPrefs.SetInt ("Map" + mapIndex, 1);
				// A balance of 1250 becomes 250, after which Init re-reads the new "Map" key so
				// the label shows Play Now.
				PlayerPrefs.SetInt ("Coin", PlayerPrefs.GetInt ("Coin") - 1000);
				currentCoin.text = PlayerPrefs.GetInt ("Coin", 0) + "";
				StartCoroutine (cont.ToPosition (mapIndex));
				Init ();
				MessageDialog.Instance.ShowMessage ("New map unlocked");
			} else {
				MessageDialog.Instance.ShowMessage ("Not enough coin");
			}

		} else {
			Select (mapIndex);
		}
	}

	public void Close() {
		mapPanel.active = false;
		menu.active = true;
	}
}
