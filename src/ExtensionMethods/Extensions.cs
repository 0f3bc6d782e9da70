using UnityEngine;

namespace ExtensionMethods
{
    // This is a static class to contain the extensions
    public static class Extensions
    {
        // These are the extensions
        public static bool ContainsBounds(this Bounds bounds, Bounds target)
        {
            // Both the min and max corners lie inside, so an axis-aligned target box is fully
            // enclosed.
            return bounds.Contains(target.min) && bounds.Contains(target.max);
        }
    }
}
