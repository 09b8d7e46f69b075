using System;
using UnityEngine;

/// <summary>
/// Add custom text data to Readme Modal.
/// </summary>
/// <remarks>
/// This is meant to be overridden, but still serializeable. Just add text in inheritor to customize ReadmeModal display!
/// </remarks>
public class Readme : ScriptableObject
{
    public Texture2D icon;
    public string title;
    public Section[] sections;
    public bool loadedLayout;
    /// <summary>
    /// Upper bound on the icon's drawn width. It is 128 unless changed in the asset.
    /// </summary>
    public float iconMaxWidth = 128;

    [Serializable]
    public class Section
    {
        public string heading;

        public string text;
        public string linkText;
        public string url;
    }
}
