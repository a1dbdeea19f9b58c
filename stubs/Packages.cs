// Stand-ins for the Unity packages that the scripts name, not the packages themselves: Cinemachine's
// camera priorities, Timeline's PlayableDirector, TextMeshPro's text, the UI event system and Image,
// the Input System's namespace, and MoreMountains' progress bar. Nothing is rendered.
using System;
using UnityEngine;

namespace Unity.Cinemachine
{
    /// <summary>The live camera is the enabled one of highest Priority; among equals, the one most
    /// recently enabled or prioritized.</summary>
    public class CinemachineCamera : MonoBehaviour
    {
        static int order;
        internal int stamp;
        public int Priority;
        void Awake() => Prioritize();
        public void Prioritize() => stamp = ++order;
    }
}

namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }

    public class PlayableDirector : Behaviour
    {
        public PlayState state { get; private set; }
        public void Play() => state = PlayState.Playing;
    }
}

namespace TMPro
{
    [Flags]
    public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4 }

    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text { get; set; }
        public FontStyles fontStyle { get; set; }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour { }
}

namespace UnityEngine.InputSystem { }

namespace MoreMountains.Tools
{
    public class MMProgressBar : MonoBehaviour
    {
        public float Fill { get; private set; }
        public void Plus10Percent() => Fill = Math.Clamp(Fill + 0.1f, 0, 1);
        public void Minus10Percent() => Fill = Math.Clamp(Fill - 0.1f, 0, 1);
    }
}
