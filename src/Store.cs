/*
 * Switches between the store panel and the menu panel. Active shows holder and hides the
 * MenuController's holder, and Close does the reverse.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class Store : MonoBehaviour
{
    public GameObject holder;
    private MenuController mc;
    // Start is called before the first frame update
    void Start()
    {
        // The MenuController must be on this same GameObject.
        mc = GetComponent<MenuController>();
    }

    public void Active()
    {
        holder.active = true;
        mc.holder.active = false;
    }
    public void Close()
    {
        holder.active = false;
        mc.holder.active = true;
    }

    public void Purchase()
    {
        
    }
}
