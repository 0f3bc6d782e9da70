// Stand-in for Unity Analytics (UnityEngine.Analytics): a custom event is only logged, with its data;
// nothing is sent. Plain; not the real package; written from the game's calls (ShopController,
// CommonCameraController).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName)
        {
            CustomEvent(customEventName, null);
        }

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string data = eventData == null || eventData.Count == 0
                ? ""
                : " {" + string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value)) + "}";
            Debug.Log("[Analytics stand-in] " + customEventName + data);
        }
    }
}
