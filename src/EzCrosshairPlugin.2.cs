/*
 * Registers the plugin's settings, hides the game's own crosshair through a Harmony postfix, and
 * holds the game paused with a free cursor while the plugin's menu is open. Awake binds every
 * config entry before it patches anything or adds the Overlay and Menu components, so the static
 * entries are set before any of them can read them. If the mod menu plugin is loaded, every
 * setting except the menu key is passed to its HideEntries call.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using BepInEx;
using BepInEx.Bootstrap;
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;
using ModMenu.Api;
using UnityEngine;

namespace EzCrosshair
{
    /// <summary>
    /// The dependency is soft: the plugin loads without the mod menu, and Awake checks for it at
    /// runtime.
    /// </summary>
    [BepInPlugin(Guid, "ezCrosshair", Version)]
    [BepInDependency(ModMenuGuid, BepInDependency.DependencyFlags.SoftDependency)]
    public sealed class EzCrosshairPlugin : BaseUnityPlugin
    {
        public const string Guid = "brarafen.straftat.ezcrosshair";
        public const string Name = "ezCrosshair";
        public const string Version = "1.0.0";
        internal const string ModMenuGuid = "kestrel.straftat.modmenu";

        /// <summary>
        /// Set in Awake, so it is null before then; it is static so the static patches and other
        /// classes can log.
        /// </summary>
        internal static ManualLogSource Log;

        /// <summary>
        /// These entries are static so the static Harmony patches can read them; all are null until
        /// Awake binds them.
        /// </summary>
        internal static ConfigEntry<bool> EnabledEntry;
        internal static ConfigEntry<string> Pick;
        internal static ConfigEntry<Color> Tint;
        internal static ConfigEntry<float> Scale;
        internal static ConfigEntry<bool> ShowScoped;
        internal static ConfigEntry<KeyCode> MenuKey;

        /// <summary>
        /// The Pick entry accepts only these strings, and the first one is its default.
        /// </summary>
        internal static readonly string[] Names =
            { "dot", "square", "circle", "diamond", "dark diamond", "pinhole", "plus", "outlined plus", "chunky plus", "cross", "star", "brackets" };

        void Awake()
        {
            Log = Logger;
            Log.LogMessage("Brarafen was here");
            EnabledEntry = Config.Bind("Crosshair", "Enabled", true, "Shows your crosshair instead of the game's.");
            Pick = Config.Bind("Crosshair", "Crosshair", Names[0],
                new ConfigDescription("Which crosshair.", new AcceptableValueList<string>(Names)));
            Tint = Config.Bind("Crosshair", "Color", Color.white,
                "Color of the crosshair. White keeps its own colors; the dark outline stays dark.");
            // AcceptableValueRange keeps the scale between 0 and 2.
            Scale = Config.Bind("Crosshair", "Scale", 1f,
                new ConfigDescription("Size of the crosshair: 1 is its own size on a 1080p screen.", new AcceptableValueRange<float>(0f, 2f)));
            ShowScoped = Config.Bind("Crosshair", "Show While Scoped", false, "Keeps the crosshair on while you look through a scope.");
            MenuKey = Config.Bind("Keys", "Menu", KeyCode.F2, "Opens the crosshair menu.");

            // If a method lookup or patch throws, the error is logged and Awake still adds the
            // components; any patch applied before the failure stays in place.
            try
            {
                var harmony = new Harmony(Guid);
                harmony.Patch(AccessTools.Method(typeof(Crosshair), "Update"),
                    postfix: new HarmonyMethod(typeof(EzCrosshairPlugin), nameof(GameCrosshairPostfix)));
                harmony.Patch(AccessTools.Method(typeof(PauseManager), "Update"),
                    prefix: new HarmonyMethod(typeof(EzCrosshairPlugin), nameof(PauseUpdatePrefix)));
            }
            catch (Exception e) { Log.LogError("Couldn't hide the game's crosshair: " + e); }

            gameObject.AddComponent<Overlay>();
            gameObject.AddComponent<Menu>();

            // Runtime check for the soft dependency, so the mod menu's types are touched only when
            // it is present.
            if (Chainloader.PluginInfos.ContainsKey(ModMenuGuid))
            {
                try { ModMenuPage(Config); }
                catch (Exception e) { Log.LogWarning("Mod Menu page failed: " + e.Message); }
            }
        }

        /// <summary>
        /// NoInlining keeps the ModMenu.Api references inside this method, so they are resolved
        /// only when it is compiled, which happens only after the check in Awake has passed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void ModMenuPage(ConfigFile config)
        {
            var all = new List<ConfigEntryBase>();
            foreach (KeyValuePair<ConfigDefinition, ConfigEntryBase> e in config)
                if (e.Value != MenuKey) all.Add(e.Value);
            ModMenuCustomisation.HideEntries(all);
        }

        /// <summary>
        /// While the menu is open this returns false, which skips the game's own
        /// PauseManager.Update; it keeps the pause flag set and the cursor unlocked and visible.
        /// When the menu is closed, the original runs as usual.
        /// </summary>
        static bool PauseUpdatePrefix(PauseManager __instance)
        {
            if (!Menu.IsOpen) return true;
            __instance.pause = true;
            if (Cursor.lockState != CursorLockMode.None) Cursor.lockState = CursorLockMode.None;
            if (!Cursor.visible) Cursor.visible = true;
            return false;
        }

        /// <summary>
        /// Runs after every Crosshair.Update, so it re-hides the image even if the game turned it
        /// back on that frame. When Enabled is off, the image is left to the game.
        /// </summary>
        static void GameCrosshairPostfix(Crosshair __instance)
        {
            if (EnabledEntry.Value && __instance.image != null && __instance.image.enabled) __instance.image.enabled = false;
        }
    }
}
