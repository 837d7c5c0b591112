/*
 * Keeps the first enabled instance's GameObject alive across scene loads.
 */
using UnityEngine;

public class ButtonSound_Controller : MonoBehaviour {

    /// <summary>
    /// Shared by all instances; set once persistence has been applied.
    /// </summary>
    private static bool created = false;

    
    public bool DontDestroyEnabled = true;

    void Start ()
    {
        if (!created && DontDestroyEnabled)
        {
            DontDestroyOnLoad(this.gameObject);
            created = true;
        }
    }

}
