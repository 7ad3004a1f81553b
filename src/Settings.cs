using UnityEngine;

public class Settings : MonoBehaviour
{
    // When set, SoundManagement plays no sound effects.
    public bool isMute;
}
