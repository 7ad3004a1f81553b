/*
 * Places the crowd at a given x and shows it, except when the stored Mode is 5, where it stays
 * hidden; only the first instance becomes Instance.
 */
using UnityEngine;

public class CrowdController : MonoBehaviour
{
    public static CrowdController Instance { get; set;}
    void Start()
    {
        if(Instance == null)
		{
            Instance = this;
		}

        if(PlayerPrefs.GetInt("Mode", 0) == 5)
		{
            gameObject.SetActive(false);
		}
    }

    public void Active(int root)
	{
        if(PlayerPrefs.GetInt("Mode", 0) != 5)
		{
            transform.position = new Vector3(root, 0, 0);
            gameObject.SetActive(true);
		}
    }
}
