using UnityEngine;

public static class Handle
{
    /// <summary>
    /// Changes the active state only when it differs, so no OnEnable or OnDisable runs for nothing.
    /// </summary>
    public static void SetActiveSafe(this GameObject obj, bool value)
    {
        if (obj.activeSelf != value)
        {
            obj.SetActive(value);
        }
    }
}
