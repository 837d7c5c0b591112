// Stand-in for the Unity engine: the UI, event, navigation and post-processing types that the
// scripts use. Each holds its state; nothing is drawn and no path is found.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = new Color(1f, 1f, 1f);
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
    }

    public class RawImage : Graphic
    {
        public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
    }

    public class Toggle : Selectable
    {
        /// <summary>
        /// Setting isOn here only stores it; Unity's Toggle also raises onValueChanged and updates
        /// its checkmark graphic.
        /// </summary>
        public bool isOn { get; set; }
    }

    public class Dropdown : Selectable
    {
        /// <summary>
        /// Any number is stored and no event is raised; Unity's Dropdown clamps value to its option
        /// range and raises onValueChanged.
        /// </summary>
        public int value { get; set; }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public bool isStopped { get; set; }
        public Vector3 destination { get; set; }
    }
}

namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessEffectSettings : Object
    {
        public bool active;
    }

    public class Bloom : PostProcessEffectSettings
    {
    }

    public class AmbientOcclusion : PostProcessEffectSettings
    {
    }

    public class PostProcessProfile : Object
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            outSetting = settings.OfType<T>().FirstOrDefault();
            return outSetting != null;
        }
    }

    public class PostProcessVolume : Behaviour
    {
        public PostProcessProfile profile;
    }

    public class PostProcessLayer : Behaviour
    {
        public enum Antialiasing { None, FastApproximateAntialiasing }

        public Antialiasing antialiasingMode;
    }
}
