/*
 * Spawns pooled obstacles, items, coins and gas cans ahead of the player on two sides of the road,
 * and ticks the AI of the pooled objects that are active. Init fills the pools once, after the
 * first frame ends. FixedUpdate then compares the player's x position with two per-side cursors,
 * L_Root and R_Root, and calls L_Generate or R_Generate when the player comes within 40 units of
 * one. Each generate call picks a lane and an obstacle type, activates a free pooled object at the
 * cursor plus generateDistance, then moves the cursor on by a spacing that depends on the previous
 * and current types. An Invoke re-enables each side after 0.3 seconds, so a side spawns at most
 * once per that interval.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlockGenerator : MonoBehaviour {

    /// <summary>
    /// Its localPosition.x is the road distance that the spawn cursors are compared against and
    /// reset to.
    /// </summary>
    public Transform player;
    private GameController gc;
    public PlayerController pc;
    /// <summary>
    /// One gas can per side, not pooled; while the side's can is inactive and the player is not
    /// invinsible, GetRandomObstacle always picks the gas can.
    /// </summary>
    public GameObject L_GasCan;
    public GameObject R_GasCan;
    private GasCan L_GasCanCtr;
    private GasCan R_GasCanCtr;
    public GameObject coin;

    public GameObject cars_Pool, blocks_Pool, items_Pool, blocks2_Pool;
    public List<GameObject> prefabCar;
    public List<GameObject> prefabBlock;
    public List<GameObject> prefabBlock2;

    List<GameObject> blocks = null;
    List<GameObject> cars = null;
    List<GameObject> items = null;
    List<GameObject> blocks2 = null;
    List<GameObject> coins = null;
    /// <summary>
    /// ai and aiObj are parallel lists: ai[i] is the AIController2 of aiObj[i], and FixedUpdate
    /// relies on the shared index.
    /// </summary>
    List<AIController2> ai = new List<AIController2>();
    List<GameObject> aiObj = new List<GameObject>();

    /// <summary>
    /// Per-side x cursors for the next spawn; objects are placed at cursor plus generateDistance,
    /// and FixedUpdate spawns once the player passes cursor minus 40.
    /// </summary>
    float L_Root, R_Root;
    /// <summary>
    /// Last z lane used per side; -1 means nothing has spawned yet, so the first lane roll is never
    /// rejected.
    /// </summary>
    int L_lastLane = -1;
    int R_lastLane = -1;
    /// <summary>
    /// Obstacle type of the previous spawn on each side (0 block, 1 car, 2 item, 3 gas can, 4
    /// Block2); -1 before the first, which applies no spacing offset.
    /// </summary>
    int L_lastObstacle = -1;
    int R_lastObstacle = -1;

    [HideInInspector]
    public bool L_CanGenerateGasCan = true;
    [HideInInspector]
    public bool R_CanGenerateGasCan = true;

    [SerializeField]
    int generateDistance = 100;
    [HideInInspector]
    public int distance_delta = 40;
    [HideInInspector]
    public int numberOFCar = 0;
    [HideInInspector]
    public int mode = 0;

    int R_CarID = 11;
    int L_CarID = 0;
    int R_ItemID = 11;
    int L_ItemID = 0;
    int R_BlockID = 11;
    int L_BlockID = 0;
    int L_Block2ID = 0;
    int R_Block2ID = 0;
    /// <summary>
    /// z positions of the four lanes: 8 and 3 are the left side, -3 and -8 the right.
    /// </summary>
    int[] lanes = { 8, 3, -3, -8 };

    /// <summary>
    /// Number of ai entries that FixedUpdate ticks; it stays 0 until Init finishes, so no AI is
    /// ticked before the pools exist.
    /// </summary>
    int length = 0;

    void Awake() {
        gc = GameObject.FindWithTag("GameController").GetComponent<GameController>();
        // Both cursors start 17 behind the player's x, matching the offset FixedUpdate subtracts,
        // so the first FixedUpdate after start spawns on both sides.
        L_Root = R_Root = player.localPosition.x - 17;
        L_CanGenerateGasCan = R_CanGenerateGasCan = true;
    }

    void Start() {
        StartCoroutine(Init());
    }

    /// <summary>
    /// Builds every pool and leaves all pooled objects inactive; the lists stay null until after
    /// the end-of-frame wait.
    /// </summary>
    private IEnumerator Init() {
        L_GasCanCtr = L_GasCan.GetComponent<GasCan>();
        R_GasCanCtr = R_GasCan.GetComponent<GasCan>();
        yield return new WaitForEndOfFrame();
        GameObject obj;
        int i;

        cars = new List<GameObject>();
        blocks = new List<GameObject>();
        items = new List<GameObject>();
        blocks2 = new List<GameObject>();
        coins = new List<GameObject>();

        // Ten coins are the most that can be shown at once; the coin search in the generate
        // methods scans only these ten.
        for (i = 0; i < 10; ++i) {
            GameObject coinTemp = Object.Instantiate(coin);
            coins.Add(coinTemp);
            coinTemp.active = false;
        }

        // Items are not instantiated; the existing children of items_Pool become the pool.
        for (i = 0; i < items_Pool.transform.GetChildCount(); ++i) {
            items.Add(items_Pool.transform.GetChild(i).gameObject);
            items[i].gameObject.active = false;
        }

        // This local shadows the length field, which is why the field is written through this at
        // the end.
        int length = prefabCar.Count;
        Transform pool = cars_Pool.transform;
        for (i = 0; i < length; ++i) {
            obj = Object.Instantiate(prefabCar[i]);
            obj.transform.localPosition = prefabCar[i].transform.localPosition;
            obj.transform.SetParent(pool);
            cars.Add(obj);
            ai.Add(obj.GetComponent<AIController2>());
            aiObj.Add(obj);
            Handle.SetActiveSafe(obj, false);
        }

        length = prefabBlock.Count;
        pool = blocks_Pool.transform;
        for (i = 0; i < length; ++i) {
            obj = Object.Instantiate(prefabBlock[i]);
            obj.transform.SetParent(pool);
            obj.transform.localPosition = prefabBlock[i].transform.localPosition;
            obj.transform.localEulerAngles = prefabBlock[i].transform.localEulerAngles;
            blocks.Add(obj);
            // Block4 blocks are kept out of the ai lists, so FixedUpdate never ticks them.
            if (!obj.name.Contains("Block4")) {
                ai.Add(blocks[i].GetComponent<AIController2>());
                aiObj.Add(obj);
            }
            Handle.SetActiveSafe(obj, false);
        }

        length = prefabBlock2.Count;
        pool = blocks2_Pool.transform;
        for (i = 0; i < length; ++i) {
            obj = Object.Instantiate(prefabBlock2[i]);
            obj.transform.SetParent(pool);
            obj.transform.localPosition = prefabBlock2[i].transform.localPosition;
            blocks2.Add(obj);
            Handle.SetActiveSafe(obj, false);
        }

        // Set last, after both ai and aiObj hold every entry, so the tick loop never indexes past
        // them.
        this.length = ai.Count;
    }

    public void Reset() {
        // Moves only the cursors; last lane and last obstacle are kept, so spacing after a reset
        // still depends on the spawn before it.
        L_Root = R_Root = player.localPosition.x - 17;
    }

    /// <summary>
    /// Picks the obstacle type for a side: 1 checks the left gas can, -1 the right. Random.Range(0,
    /// 131) yields 0 to 130.
    /// </summary>
    int GetRandomObstacle(int side) {
        if (!pc.invinsible) {
            if (side < 0 && !R_GasCan.active)
                return 3;
            if (side > 0 && !L_GasCan.active)
                return 3;
        }
        int value = Random.Range(0, 131);
        // Normal table, e.g. with boxRate 20: 111 to 130 gives an item (20 of 131 values), 15 to
        // 110 a car, 0 to 14 a block.
        if (mode != 5) {
            if (value >= 131 - gc.boxRate) return 2;
            if (value >= 15)
                return 1;
            if (value >= 0)
                return 0;
        } else {
            // Mode 5 table, e.g. with boxRate 10: 50 to 130 gives Block2 (81 of 131 values), 40 to
            // 49 an item, 25 to 39 a car, 0 to 24 a block.
            if (value >= 50) return 4;
            if (value >= 50 - gc.boxRate) return 2;
            if (value >= 25)
                return 1;
            if (value >= 0)
                return 0;
        }
        return 1;
    }

    /// <summary>
    /// Returns a random lane of one side: lane 1 draws index 0 or 1 (z 8 or 3), any other value
    /// index 2 or 3 (z -3 or -8), since the integer Random.Range excludes its maximum.
    /// </summary>
    int GetRandom(int lane) {
        int index = 0;
        if (lane == 1) {
            index = Random.Range(0, 2);
        } else {
            index = Random.Range(2, 4);
        }
        return lanes[index];
    }

    /// <summary>
    /// Spawns one object on the left side and advances L_Root; R_Generate mirrors it with negative
    /// lanes.
    /// </summary>
    public void L_Generate() {
        int distance = distance_delta;
        int lane = GetRandom(1);
        // Rerolls up to six times to avoid the last lane; with two lanes each roll has an even
        // chance, so the lane can still repeat.
        for (int loop = 6; loop > 0; --loop) {
            if (lane == L_lastLane) {
                lane = GetRandom(1);
            } else if (lane != L_lastLane) {
                break;
            }
        }

        int obstacle = GetRandomObstacle(1);
        int index = 0;
        bool retry;
        int tries = 0;
        // If a pool has no inactive object, the loop retries with a fallback type. Cars, blocks
        // and Block2 fall back to items, and items fall back to cars. When three tries all find
        // their pool full, this spawn is skipped.
        do {
            retry = false;
            if (obstacle == 1) {
                bool available = false;
                foreach (var car in cars) {
                    if (!car.active) {
                        available = true;
                        break;
                    }
                }

                if (!available) {
                    obstacle = 2;
                    retry = true;
                    continue;
                }

                // Rejection sampling over the whole pool; it ends because the check above found at
                // least one inactive car.
                do {
                    index = Random.Range(0, cars.Count);
                } while (cars[index].active);

                // A car after any other type pulls the cursor back 30, placing it closer to the
                // previous object; consecutive cars keep the plain spacing.
                if (L_lastObstacle != 1)
                    L_Root -= 30;

                Handle.SetActiveSafe(cars[index], true);
                // Car10 gets 5 extra before and after placement, so it sits 5 further on and the
                // next spawn is 10 further on.
                if (cars[index].name.Contains("Car10")) {
                    L_Root += 5;
                }

                cars[index].transform.position = new Vector3(L_Root + generateDistance, 1.26f, lane);
                if (cars[index].name.Contains("Car10")) {
                    L_Root += 5;
                }

                //coin
                int coinPercent = Random.Range(0, 101);
                // Random.Range(0, 101) yields 0 to 100, so coinRate 30 puts a coin on the car in
                // 31 of 101 cases.
                if (coinPercent <= gc.coinRate) {
                    int i = 0;
                    GameObject coin;
                    // Takes the first inactive coin; if all ten are active the loop stops at i 10
                    // and coins[9] is moved instead.
                    do {
                        coin = coins[i];
                        i++;
                    }
                    while (coin.active && i < 10);
                    coin.active = true;
                    coin.transform.position = new Vector3(L_Root + generateDistance, 1.26f, lane);
                }
            } else if (obstacle == 0) {
                bool available = false;
                foreach (var block in blocks) {
                    if (!block.active) {
                        available = true;
                        break;
                    }
                }

                if (!available) {
                    obstacle = 2;
                    retry = true;
                    continue;
                }

                do {
                    L_BlockID = Random.Range(0, blocks.Count);
                } while (blocks[L_BlockID].active);
                index = L_BlockID;

                // Block spacing: +25 after a car, -15 after a block or item, and no change after a
                // gas can, Block2 or the first spawn.
                if (L_lastObstacle == 1) {
                    L_Root += 25;
                } else if (L_lastObstacle == 0 || L_lastObstacle == 2) {
                    L_Root += -15;
                }

                // Block4 is turned to face the left side and placed at z 0, between the two sides;
                // lane 0 is then stored as the last lane.
                if (blocks[index].name.Contains("Block4")) {
                    blocks[index].transform.eulerAngles = new Vector3(0, 180, 0);
                    lane = 0;
                }
                // Block2 gets 5 before and 5 after, like Car10, giving it 10 extra room.
                if (blocks[index].name.Contains("Block2")) {
                    L_Root += 5;
                }
                Handle.SetActiveSafe(blocks[index], true);
                blocks[index].transform.position = new Vector3(L_Root + generateDistance, 1.26f, lane);
                if (blocks[index].name.Contains("Block2")) {
                    L_Root += 5;
                }
            } else if (obstacle == 2) {
                bool available = false;

                foreach (var t in items) {
                    if (!t.active) {
                        available = true;
                        break;
                    }
                }

                if (!available) {
                    obstacle = 1;
                    retry = true;
                    continue;
                }

                do {
                    L_ItemID = Random.Range(0, items.Count);
                } while (items[L_ItemID].gameObject.active);
                index = L_ItemID;

                if (L_lastObstacle == 1) {
                    L_Root += 20;
                } else if (L_lastObstacle == 0 || L_lastObstacle == 2) {
                    L_Root += -15;
                }
                Handle.SetActiveSafe(items[index], true);
                items[index].transform.position = new Vector3(L_Root + generateDistance, 1.26f, lane);
                // The stored lane is flipped to the other left lane, so the next roll avoids that
                // lane and the next spawn tends to land in the item's lane: an item at 3 stores 8,
                // steering the next spawn to 3.
                if (lane == 3) {
                    lane = 8;
                } else {
                    lane = 3;
                }
            } else if (obstacle == 3) {//GasCan
                if (L_lastObstacle == 1) {
                    L_Root += 20;
                } else if (L_lastObstacle == 0 || L_lastObstacle == 2) {
                    L_Root += -15;
                }
                Handle.SetActiveSafe(L_GasCan, true);
                L_GasCan.transform.position = new Vector3(L_Root + generateDistance, 1.26f, lane);
                if (lane == 3) {
                    lane = 8;
                } else {
                    lane = 3;
                }
            } else if (obstacle == 4) {
                bool available = false;
                foreach (var block in blocks2) {
                    if (!block.active) {
                        available = true;
                        break;
                    }
                }

                if (!available) {
                    obstacle = 2;
                    retry = true;
                    continue;
                }

                do {
                    L_Block2ID = Random.Range(0, blocks2.Count);
                } while (blocks2[L_Block2ID].active);
                index = L_Block2ID;

                if (L_lastObstacle == 1) {
                    L_Root += 25;
                } else if (L_lastObstacle == 0 || L_lastObstacle == 2) {
                    L_Root += -15;
                }
                blocks2[index].transform.position = new Vector3(L_Root + generateDistance, 1.26f, lane);
                Handle.SetActiveSafe(blocks2[index], true);
            }
        } while (retry && ++tries < 3);

        // The stored obstacle is the last type tried, even when all three tries found their pools
        // full and nothing was spawned.
        L_lastLane = lane;
        L_lastObstacle = obstacle;
        // E.g. with distance_delta 40, a block after a car moves the cursor 25 + 40 = 65 in total.
        L_Root += distance;
    }

    /// <summary>
    /// Right-side twin of L_Generate; lanes are -3 and -8, and Block4 is turned to 0 degrees
    /// instead of 180.
    /// </summary>
    public void R_Generate() {
        int distance = distance_delta;
        int lane = GetRandom(-1);
        for (int loop = 6; loop > 0; --loop) {
            if (lane == R_lastLane) {
                lane = GetRandom(-1);
            } else if (lane != R_lastLane) {
                break;
            }
        }

        int obstacle = GetRandomObstacle(-1);
        int index = 0;
        bool retry;
        int tries = 0;
        do {
            retry = false;
            if (obstacle == 1) {
                bool available = false;
                foreach (var car in cars) {
                    if (!car.active) {
                        available = true;
                        break;
                    }
                }

                if (!available) {
                    obstacle = 2;
                    retry = true;
                    continue;
                }

                do {
                    index = Random.Range(0, cars.Count);
                } while (cars[index].active);

                if (R_lastObstacle != 1)
                    R_Root -= 30;

                Handle.SetActiveSafe(cars[index], true);
                if (cars[index].name.Contains("Car10")) {
                    R_Root += 5;
                }

                cars[index].transform.position = new Vector3(R_Root + generateDistance, 1.26f, lane);
                if (cars[index].name.Contains("Car10")) {
                    R_Root += 5;
                }

                //coin
                int coinPercent = Random.Range(0, 101);
                if (coinPercent <= gc.coinRate) {
                    int i = 0;
                    GameObject coin;
                    do {
                        coin = coins[i];
                        i++;
                    }
                    while (coin.active && i < 10);
                    coin.active = true;
                    coin.transform.position = new Vector3(R_Root + generateDistance, 1.26f, lane);
                }
            } else if (obstacle == 0) {
                bool available = false;
                foreach (var block in blocks) {
                    if (!block.active) {
                        available = true;
                        break;
                    }
                }

                if (!available) {
                    obstacle = 2;
                    retry = true;
                    continue;
                }

                do {
                    R_BlockID = Random.Range(0, blocks.Count);
                } while (blocks[R_BlockID].gameObject.active);
                index = R_BlockID;

                Handle.SetActiveSafe(blocks[index], true);

                if (R_lastObstacle == 1) {
                    R_Root += 25;
                } else if (R_lastObstacle == 0 || R_lastObstacle == 2) {
                    R_Root += -15;
                }

                // Block4 faces the right side here, still placed at the centre z 0.
                if (blocks[index].name.Contains("Block4")) {
                    blocks[index].transform.eulerAngles = new Vector3(0, 0, 0);
                    lane = 0;
                }
                if (blocks[index].name.Contains("Block2")) {
                    R_Root += 5;
                }
                blocks[index].transform.position = new Vector3(R_Root + generateDistance, 1.26f, lane);
                if (blocks[index].name.Contains("Block2")) {
                    R_Root += 5;
                }
            } else if (obstacle == 2) {
                bool available = false;

                foreach (var t in items) {
                    if (!t.active) {
                        available = true;
                        break;
                    }
                }

                if (!available) {
                    obstacle = 1;
                    retry = true;
                    continue;
                }


                do {
                    R_ItemID = Random.Range(0, items.Count);
                } while (items[R_ItemID].gameObject.active);
                index = R_ItemID;

                if (R_lastObstacle == 1) {
                    R_Root += 20;
                } else if (R_lastObstacle == 0 || R_lastObstacle == 2) {
                    R_Root += -15;
                }

                Handle.SetActiveSafe(items[index], true);
                items[index].transform.position = new Vector3(R_Root + generateDistance, 1.26f, lane);
                // Same lane flip as the left side, between -3 and -8.
                if (lane == -3) {
                    lane = -8;
                } else {
                    lane = -3;
                }
            } else if (obstacle == 3) {//gasCan
                if (R_lastObstacle == 1) {
                    R_Root += 20;
                } else if (R_lastObstacle == 0 || R_lastObstacle == 2) {
                    R_Root += -15;
                }
                Handle.SetActiveSafe(R_GasCan, true);
                R_GasCan.transform.position = new Vector3(R_Root + generateDistance, 1.26f, lane);
                if (lane == -3) {
                    lane = -8;
                } else {
                    lane = -3;
                }
            } else if (obstacle == 4) {
                bool available = false;
                foreach (var block in blocks2) {
                    if (!block.active) {
                        available = true;
                        break;
                    }
                }

                if (!available) {
                    obstacle = 2;
                    retry = true;
                    continue;
                }

                do {
                    R_Block2ID = Random.Range(0, blocks2.Count);
                } while (blocks2[R_Block2ID].active);
                index = R_Block2ID;

                if (R_lastObstacle == 1) {
                    R_Root += 25;
                } else if (R_lastObstacle == 0 || R_lastObstacle == 2) {
                    R_Root += -15;
                }
                blocks2[index].transform.position = new Vector3(R_Root + generateDistance, 1.26f, lane);
                Handle.SetActiveSafe(blocks2[index], true);
            }
        } while (retry && ++tries < 3);

        R_lastLane = lane;
        R_lastObstacle = obstacle;
        R_Root += distance;
    }

    /// <summary>
    /// Per-side gates cleared while a spawn is pending and set again by the Invoke calls below.
    /// </summary>
    private bool L_generate = true;

    private bool R_generate = true;

    private void L_CanGenerate() {
        L_generate = true;
    }

    private void R_CanGenerate() {
        R_generate = true;
    }

    /// <summary>
    /// Runs only after GameController.GAME_STARTED; each physics step ticks the active gas cans and
    /// active AI, then checks both sides for a spawn.
    /// </summary>
    void FixedUpdate() {
        if (!GameController.GAME_STARTED)
            return;
        if (L_GasCan.active) L_GasCanCtr.Tick();
        if (R_GasCan.active) R_GasCanCtr.Tick();
        int i = 0;
        // Only the first length entries are ticked, and only those whose object is active, so
        // pooled objects waiting inactive cost no AI work.
        for (i = 0; i < length; ++i) {
            if (aiObj[i].active)
                ai[i].Tick();
        }

        if (L_generate) {
            // E.g. player x 117 gives 100; with L_Root 140 the test is 100 >= 100, so a left spawn
            // happens at x 240 with generateDistance 100.
            if (((int)player.localPosition.x - 17) >= L_Root - 40) {
                L_generate = false;
                L_Generate();
                // The flag stays false for 0.3 seconds, limiting each side to one spawn per
                // interval even if the cursor is still behind.
                Invoke("L_CanGenerate", 0.3f);
            }
        }
        if (R_generate) {
            if (((int)player.localPosition.x - 17) >= R_Root - 40) {
                R_generate = false;
                R_Generate();
                Invoke("R_CanGenerate", 0.3f);
            }
        }
    }
}
