/*
 * Keeps a row of side scenery blocks ahead of the player along x. The blocks come from one of four
 * pools picked by the saved "Map" preference: 0 forest, 1 beach, 2 desert, 3 city. Init hides
 * every block in all pools and places one random block of the chosen pool at the generator's
 * position. Update then checks the player's x against root at most about once per second. When the
 * player is close enough, it moves root forward by blockLength and places a randomly chosen
 * inactive block of the pool there. Blocks are reused, never created.
 */
using UnityEngine;

public class SideWayGenerator : MonoBehaviour
{
    public GameObject[] blocks_Forest;
    public GameObject[] blocks_City;
    public GameObject[] blocks_Desert;
    public GameObject[] blocks_Beach;
    public Transform player;
    /// <summary>
    /// X coordinate of the most recently placed block, advanced by blockLength each time a block is
    /// placed.
    /// </summary>
    private int root;
    [HideInInspector]
    public int map;

    /// <summary>
    /// Static copy of blockLength, set in Start, so other classes can read it without a reference.
    /// </summary>
    public static int BLOCK_LENGTH;
    //Time gap
    private float time;
    private float deltaTime;


    [SerializeField]
    private int blockLength = 100;
    // Start is called before the first frame update
    void Start()
    {
        BLOCK_LENGTH = blockLength;
        Init();
    }

    public void Init()
    {
        for (int i = 0; i < blocks_Beach.Length; i++)
        {
            // Every pool is hidden first, so only the block chosen below starts active and the
            // later search for inactive blocks sees the rest as free.
            Handle.SetActiveSafe(blocks_Beach[i], false);
        }
        for (int i = 0; i < blocks_Forest.Length; i++)
        {
            Handle.SetActiveSafe(blocks_Forest[i], false);
        }
        for (int i = 0; i < blocks_Desert.Length; i++)
        {
            Handle.SetActiveSafe(blocks_Desert[i], false);
        }
        for (int i = 0; i < blocks_City.Length; i++)
        {
            Handle.SetActiveSafe(blocks_City[i], false);
        }
        Vector3 origin = transform.position;
        // The generator's x is truncated to an int; for example, x 12.7 gives root 12.
        root = (int)origin.x;
        map = PlayerPrefs.GetInt("Map", 0);
        if (map == 0)
        {
            int r = Random.Range(0, blocks_Forest.Length);
            blocks_Forest[r].active = true;
            blocks_Forest[r].transform.position = new Vector3(root, origin.y, origin.z);
        }
        else if (map == 1)
        {
            int r = Random.Range(0, blocks_Beach.Length);
            blocks_Beach[r].active = true;
            blocks_Beach[r].transform.position = new Vector3(root, origin.y, origin.z);
        }
        else if (map == 2)
        {
            int r = Random.Range(0, blocks_Desert.Length);
            blocks_Desert[r].active = true;
            blocks_Desert[r].transform.position = new Vector3(root, origin.y, origin.z);
        }
        else if (map == 3)
        {
            int r = Random.Range(0, blocks_City.Length);
            blocks_City[r].active = true;
            blocks_City[r].transform.position = new Vector3(root, origin.y, origin.z);
        }
    }

    // Update is called once per frame
    void Update()
    {
        deltaTime = Time.deltaTime;
        // Throttles the check. After each check time is reset to 1, so the next check runs after
        // about one second of accumulated frame time.
        if (time > 0)
        {
            time -= deltaTime;
            return;
        }
        time = 1f;


        // The condition is the same as player x > root - 63. For example, with root 100 and
        // blockLength 100, a block is placed at 200 once the player's local x passes 37.
        if (player.localPosition.x - 17 > root - 80)
        {
            // The new block goes exactly one blockLength past the previous one.
            root += blockLength;
            int r = 0;
            if (map == 0)
            {
                // Redraws random indices until it lands on an inactive block, so blocks already
                // placed are never moved. This class never deactivates blocks after Init.
                do
                {
                    r = Random.Range(0, blocks_Forest.Length);
                } while (blocks_Forest[r].active);

                Handle.SetActiveSafe(blocks_Forest[r], true);
                // Only x advances; y and z follow the generator's current position.
                blocks_Forest[r].transform.position = new Vector3(root, transform.position.y, transform.position.z);
            }
            else if (map == 1)
            {
                do
                {
                    r = Random.Range(0, blocks_Beach.Length);
                } while (blocks_Beach[r].active);

                Handle.SetActiveSafe(blocks_Beach[r], true);
                blocks_Beach[r].transform.position = new Vector3(root, transform.position.y, transform.position.z);
            }
            else if (map == 2)
            {
                do
                {
                    r = Random.Range(0, blocks_Desert.Length);
                } while (blocks_Desert[r].active);

                Handle.SetActiveSafe(blocks_Desert[r], true);
                blocks_Desert[r].transform.position = new Vector3(root, transform.position.y, transform.position.z);
            }
            else if (map == 3)
            {
                do
                {
                    r = Random.Range(0, blocks_City.Length);
                } while (blocks_City[r].active);

                Handle.SetActiveSafe(blocks_City[r], true);
                blocks_City[r].transform.position = new Vector3(root, transform.position.y, transform.position.z);
            }

        }
    }
}
