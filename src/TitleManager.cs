using UnityEngine;

public class TitleManager : MonoBehaviour
{
    public GameObject[] titles;
    // Start is called before the first frame update
    void Start()
    {
        SetTitle(PlayerPrefs.GetInt("Mode", 0));
    }

    /// <summary>
    /// Shows only titles[index]; index must be within the array.
    /// </summary>
    public void SetTitle(int index)
    {
        for (int i = 0; i < titles.Length; i++)
            titles[i].active = false;
        titles[index].active = true;
    }
}
