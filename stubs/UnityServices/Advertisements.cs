// Stand-in for Unity Ads (UnityEngine.Advertisements): an ad is always ready, and showing one only
// logs it and counts it. Plain; not the real package; written from the game's calls (GUIController).
using System.Threading;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        /// <summary>How many ads Show() has "shown" in this process.</summary>
        public static int ShownCount;

        public static bool IsReady() { return true; }

        public static void Show()
        {
            int count = Interlocked.Increment(ref ShownCount);
            Debug.Log("[Ads stand-in] an ad was shown (" + count + " so far).");
        }
    }
}
