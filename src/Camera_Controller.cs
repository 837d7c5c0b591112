/*
 * Turns on ambient occlusion, bloom and FXAA for this camera when the saved settings ask for them.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class Camera_Controller : MonoBehaviour
{
    void Start()
    {
        PostProcessLayer cam = this.GetComponent<PostProcessLayer>();
        PostProcessVolume vol = this.GetComponent<PostProcessVolume>();

        Bloom bloom;
        vol.profile.TryGetSettings(out bloom);

        AmbientOcclusion ao;
        vol.profile.TryGetSettings(out ao);

        // Settings are only switched on, so a saved value other than 1 leaves the profile's own
        // setting.
        if (SaveData_Controller.save_ambientocclusion == 1)
        {
            ao.active = true;
        }

        if (SaveData_Controller.save_bloom == 1)
        {
            bloom.active = true;
        }

        if (SaveData_Controller.save_antialiasing == 1)
        {
            cam.antialiasingMode = PostProcessLayer.Antialiasing.FastApproximateAntialiasing;
        }
    }
}
