using UnityEngine;

public class SpotLightController : MonoBehaviour
{
    private Light light;
    private bool isActive;
    // Start is called before the first frame update
    void Start()
    {
        light = GetComponent<Light>();
    }

    // Update is called once per frame
    void Update()
    {
        // Writes enabled only on a change, keeping the light matched to isActive.
        if (isActive && !light.enabled)
        {
            light.enabled = true;
        }
        else if (!isActive && light.enabled)
        {
            light.enabled = false;
        }
    }
}
