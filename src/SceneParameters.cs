/*
 * Holds one static heroic-mode flag shared by all code that reads it.
 */
using UnityEngine;

public static class SceneParameters {
    public static bool IsHeroic;
}
