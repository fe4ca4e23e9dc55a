// Stand-in for Unity's small engine types: layers, sorting layers, lights, render settings, text assets, the
// profiler and sprite atlases; they keep what they are given.
using System;

namespace UnityEngine
{
    /// <summary>A layer mask; the layers are Unity's built-in ones, then those the game names.</summary>
    public struct LayerMask
    {
        static readonly string[] names =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Terrain", "Effect", "Player", "Construction", "Obstacle", "MouseNoClick", "Entity", "BuildLogo", "Floor", "BuildShop",
        };

        public int value { get; set; }

        /// <summary>-1 for a name that is not a layer.</summary>
        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int intVal) => new LayerMask { value = intVal };
    }

    /// <summary>The sorting layers: "Default" and those the game names, in that order; an unknown name gives 0.</summary>
    public struct SortingLayer
    {
        static readonly string[] names = { "Default", "Terrain", "Entity", "Effect" };

        public static int NameToID(string name) => Math.Max(Array.IndexOf(names, name), 0);
        public static int GetLayerValueFromName(string name) => NameToID(name);
    }

    public sealed class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public static class RenderSettings
    {
        public static Color ambientSkyColor { get; set; } = Color.gray;
        public static float ambientIntensity { get; set; } = 1;
        public static Material skybox { get; set; }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text ?? ""; }
        public string text { get; }
    }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static bool enabled { get; set; }
    }
}

namespace UnityEngine.U2D
{
    /// <summary>Missing art is a blank placeholder: the atlas hands out a blank sprite for any name.</summary>
    public class SpriteAtlas : Object
    {
        public Sprite GetSprite(string name) => new Sprite { name = name };
    }
}

