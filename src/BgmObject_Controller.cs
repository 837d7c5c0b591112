/*
 * Keeps the first started instance with DontDestroyEnabled set alive across scene loads; later
 * instances leave their objects alone.
 */
using UnityEngine;

public class BgmObject_Controller : MonoBehaviour
{
    /// <summary>
    /// Static, so one flag is shared by every instance.
    /// </summary>
    private static bool created = false;
    public bool DontDestroyEnabled = true;
    void Start()
    {
        if (!created)
        {
            if (DontDestroyEnabled)
            {
                DontDestroyOnLoad(this.gameObject);
                created = true;
            }
        }
    }
}
