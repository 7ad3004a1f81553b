/*
 * Empty component whose Start and OnEnable hooks do nothing.
 */
using UnityEngine;

public class CarSelector_Anim : MonoBehaviour
{
    void Start()
    {
        
    }

    void OnEnable()
    {
        
    }
}
