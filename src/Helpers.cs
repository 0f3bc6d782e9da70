/*
 * Returns a new Vector2 shifted by the given x and y offsets; the input vector is left as it was.
 */
using UnityEngine;

public static class Helpers
{
    public static Vector2 ApplyOffset(this Vector2 originalCoordinates, float OffsetX, float OffsetY)
    {
        var newCoordinates = new Vector2()
        {
            x = originalCoordinates.x + OffsetX,
            y = originalCoordinates.y + OffsetY
        };

        return newCoordinates;
    }
}
