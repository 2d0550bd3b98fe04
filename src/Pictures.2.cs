/*
 * Turns named crosshair pictures, supplied as base64 strings by Images.Get, into point-filtered
 * textures and caches them by name. A name is decoded at most once: missing or failed names are
 * cached as null, so later calls return null without retrying or logging again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EzCrosshair
{
    internal static class Pictures
    {
        static readonly Dictionary<string, Texture2D> Loaded = new Dictionary<string, Texture2D>();

        public static Texture2D Get(string name)
        {
            Texture2D t;
            if (Loaded.TryGetValue(name, out t)) return t;
            try
            {
                string b64 = Images.Get(name);
                if (b64 != null)
                {
                    // The 2x2 size is replaced when LoadImage reads the decoded image into the
                    // texture.
                    t = new Texture2D(2, 2, TextureFormat.RGBA32, false) { wrapMode = TextureWrapMode.Clamp, name = "ezCrosshair " + name };
                    // A texture that fails to decode is destroyed, and null is cached for the
                    // name.
                    if (!ImageConversion.LoadImage(t, Convert.FromBase64String(b64))) { UnityEngine.Object.Destroy(t); t = null; }
                    else
                    {
                        // Point filtering keeps the pixel edges sharp when the crosshair is
                        // scaled.
                        t.filterMode = FilterMode.Point;
                        // Kept across scene loads because the static cache outlives scenes.
                        UnityEngine.Object.DontDestroyOnLoad(t);
                    }
                }
                else EzCrosshairPlugin.Log.LogWarning("No crosshair called " + name);
            }
            catch (Exception e) { EzCrosshairPlugin.Log.LogError("Couldn't load crosshair " + name + ": " + e.Message); }
            Loaded[name] = t;
            return t;
        }
    }
}
