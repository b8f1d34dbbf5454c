// Stand-in for the engine's UI, event, analytics, ads and social namespaces: plain data holders with
// the members the game's scripts call. Analytics prints its events; ads show nothing and report
// Finished. Part of the engine stand-in.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    /// <summary>
    /// Bare data holders: unlike the engine's UI, setting a field here runs no layout, redraw or
    /// event.
    /// </summary>
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        public Sprite sprite;
        public Type type;
        public float fillAmount = 1f;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Slider : Behaviour
    {
        public float value;
    }

    public class GridLayoutGroup : Behaviour { }

    public class CanvasScaler : Behaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 delta;
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            List<string> values = new List<string>();
            foreach (KeyValuePair<string, object> pair in eventData) values.Add(pair.Key + "=" + pair.Value);
            Debug.Log("Analytics event " + customEventName + ": " + string.Join(", ", values));
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        /// <summary>
        /// Ready is fixed at true for any placement here, while the real ads service reports ready
        /// only once an ad has loaded.
        /// </summary>
        public static bool IsReady() { return true; }

        public static bool IsReady(string placementId) { return true; }

        public static void Show() { Show(null, null); }

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Advertisement shown: " + (placementId ?? "default"));
            if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    // The scripts name this namespace only; this type makes it exist.
    public enum TimeScope { Today, Week, AllTime }
}
