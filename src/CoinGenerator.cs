/*
 * Keeps a pool of 50 coins taken from the first 50 children, which must exist, and lays them out
 * in pairs ahead of a given x position.
 */
using UnityEngine;

public class CoinGenerator : MonoBehaviour
{
    public static CoinGenerator Instance { get; set;}
    [HideInInspector]
    public GameObject[] coins;
    int[] lane = new int[] { 3, 8, -8, -3};

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;

            Transform tf = transform;
            coins = new GameObject[50];
            for (int i = 0; i < 50; i++)
            {
                coins[i] = tf.GetChild(i).gameObject;
                coins[i].SetActive(false);
            }
        }
    }

    public void Generate(int pos)
    {
        pos += 30;
        for (int i = 0; i < 50; i++)
        {
            coins[i].SetActive(true);

            var laneIndex = Random.Range(0, 2);
            coins[i].transform.localPosition = new Vector3(pos, 1, lane[laneIndex]);
            // Each pass fills two slots, one in lane 3 or 8 and one in lane -8 or -3, so pos 100
            // gives 25 rows at x 130, 138 and so on up to 322.
            i++;
            coins[i].SetActive(true);

            laneIndex = Random.Range(2, 4);
            coins[i].transform.localPosition = new Vector3(pos, 1, lane[laneIndex]);

            pos += 8;
        }
    }
}
