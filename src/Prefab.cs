using UnityEngine;

/// <summary>
/// Scene references that pooled obstacles pick up in their own Awake, so it is set in Awake, before
/// any obstacle is instantiated.
/// </summary>
public class Prefab : MonoBehaviour
{
    public static Prefab Instance { get; set; }

    public GameController gc;
    public PlayerController pc;
    public BlockGenerator bg;
    public Transform player;

    void Awake()
    {
        Instance = this;
    }
}
