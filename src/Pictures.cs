/*
 * Turns crosshair names into point-filtered textures. It decodes the base64 image data from
 * Images.Get and caches every result, including failures as null, for the rest of the run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EzCrosshair
{
    internal static class Pictures
    {
        private static readonly Dictionary<string, Texture2D> Loaded = new Dictionary<string, Texture2D>();

        // Loads a crosshair picture by name once and keeps it for the run;
        // a failed load is remembered as null.
        public static Texture2D Get(string name)
        {
            Texture2D tex;
            // A cached null is returned as well, so a missing or broken picture is not retried or
            // logged again.
            if (Loaded.TryGetValue(name, out tex))
            {
                return tex;
            }
            try
            {
                string b64 = Images.Get(name);
                if (b64 != null)
                {
                    // The 2x2 size is a placeholder: LoadImage resizes the texture to the decoded
                    // image.
                    tex = new Texture2D(2, 2, TextureFormat.RGBA32, false) { wrapMode = TextureWrapMode.Clamp, name = "ezCrosshair " + name };
                    // If decoding fails, the texture is destroyed and null is cached.
                    if (!ImageConversion.LoadImage(tex, Convert.FromBase64String(b64)))
                    {
                        UnityEngine.Object.Destroy(tex);
                        tex = null;
                    }
                    else
                    {
                        tex.filterMode = FilterMode.Point; // one image pixel per screen pixel
                        UnityEngine.Object.DontDestroyOnLoad(tex);
                    }
                }
                else
                {
                    EzCrosshairPlugin.Log.LogWarning("No crosshair called " + name);
                }
            }
            catch (Exception e)
            {
                EzCrosshairPlugin.Log.LogError("Couldn't load crosshair " + name + ": " + e.Message);
            }
            // Every name is cached here: successes, unknown names and errors alike.
            Loaded[name] = tex;
            return tex;
        }
    }
}
