/*
 * Entry point of the add-on. Awake binds every setting, carries an old Scale value over into Size,
 * patches the game's crosshair, pause and window-tween updates, and adds the Overlay and Menu
 * components to the plugin's object. The crosshair postfix zeroes the game crosshair's alpha while
 * On is set and restores it once when turned off. The pause prefixes keep the game paused with a
 * free cursor while Menu is open and stop the closing escape from reaching the game. Any setting
 * change marks Overlay dirty, and Start hooks STREPLAY's replay binding when that plugin is
 * loaded.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using BepInEx;
using BepInEx.Bootstrap;
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;
using ModMenu.Api;
using UnityEngine;

#pragma warning disable CS0169, CS0414, CS0618

namespace EzCrosshair
{
    /// <summary>
    /// A soft dependency: the plugin loads with or without the mod menu library, and Awake checks
    /// for it before using it.
    /// </summary>
    [BepInPlugin(Guid, Name, Version)]
    [BepInDependency(ModMenuGuid, BepInDependency.DependencyFlags.SoftDependency)]
    public sealed class EzCrosshairPlugin : BaseUnityPlugin
    {
        public const string Guid = "brarafen.straftat.ezcrosshair";
        public const string Name = "ezCrosshair";
        public const string Version = "1.4.0";
        internal const string ModMenuGuid = "kestrel.straftat.modmenu"; // public mod menu library

        /// <summary>
        /// Names[0] is the default pick, and the whole list is the accepted value list of the
        /// Crosshair setting.
        /// </summary>
        internal static readonly string[] Names = new[]
        {
            "dot", "square", "circle", "diamond", "dark diamond", "pinhole", "plus",
            "outlined plus", "chunky plus", "cross", "star", "brackets", "a4",
            "aech sharpdotx", "circle open", "clover ascended", "clover ascended small",
            "default", "default 2", "donk", "fatcross 2", "fatcross 3", "freak", "gap 4px",
            "hash", "lmb dot", "lmb plus", "lmb smol plus", "opcross", "op dot", "pop dot",
            "prilika 1aa", "prilika 2 2inverted", "prilika 3inverted", "prilika 5 2invertedaa",
            "prilika 6 2aa", "ring outlined", "rxcrosspoopy", "x", "zeeq plus 2",
        };

        internal static ManualLogSource Log;
        internal static ConfigEntry<bool> On;
        internal static ConfigEntry<string> Pick;
        internal static ConfigEntry<Color> Tint;
        internal static ConfigEntry<bool> HitOn;
        internal static ConfigEntry<Color> HitTint;
        internal static float LastHit = float.NegativeInfinity; // unscaled time of the last hit
        internal static ConfigEntry<int> Size; // percent of one picture pixel per screen pixel
        internal const int MinSize = 10;
        internal const int MaxSize = 1000;
        internal static ConfigEntry<bool> ShowScoped;
        internal static ConfigEntry<KeyCode> MenuKey;
        internal static ConfigEntry<string> MenuSpot;
        private static Overlay _overlay;
        private static readonly HashSet<string> Said = new HashSet<string>(); // messages kept this run
        /// <summary>
        /// Logs each distinct message only once. After 32 distinct messages, nothing new is logged
        /// for the rest of the run.
        /// </summary>
        internal static void WarnOnce(string s)
        {
            if (Said.Count < 32 && Said.Add(s))
            {
                Log.LogWarning(s);
            }
        }
        private static Func<bool> _replay; // STREPLAY's question whether it is showing a replay
        /// <summary>
        /// False while the STREPLAY hook is not set, so without STREPLAY the crosshair never counts
        /// as being in a replay.
        /// </summary>
        internal static bool Replay { get { return _replay != null && _replay(); } }

        // When STREPLAY is loaded, its replay view is hooked so it shows this crosshair.
        private void Start()
        {
            // Without STREPLAY, _replay stays null and nothing is patched.
            if (!Chainloader.PluginInfos.ContainsKey("1nf.streplay"))
            {
                return;
            }
            try
            {
                var active = AccessTools.PropertyGetter(AccessTools.TypeByName("Streplay.ReplayPlayer"), "Active");
                var bind = AccessTools.Method(AccessTools.TypeByName("Streplay.HudReplay"), "Bind");
                // The getter must be static, because the delegate below is made without a target
                // object.
                if (active == null || !active.IsStatic || bind == null)
                {
                    throw new Exception("its replay player is not built as expected");
                }
                // A prefix that returns nothing, so Bind itself still runs after ReplayBound.
                new Harmony(Guid + ".replays").Patch(bind, prefix: new HarmonyMethod(typeof(EzCrosshairPlugin), nameof(ReplayBound)));
                _replay = (Func<bool>)Delegate.CreateDelegate(typeof(Func<bool>), active);
                Log.LogInfo("STREPLAY replays show this crosshair.");
            }
            catch (Exception e)
            {
                Log.LogWarning("STREPLAY replays show the game's crosshair: " + e.Message);
            }
        }
        /// <summary>
        /// _overlay is set in Awake, which runs before Start installs this hook. An error is only
        /// warned once, and Bind still goes on.
        /// </summary>
        private static void ReplayBound()
        {
            try
            {
                _overlay.ForReplay();
            }
            catch (Exception e)
            {
                WarnOnce("Replay crosshair: " + e.Message);
            }
        }
        /// <summary>
        /// Clamped before use, in case the stored value is out of range: 250 gives 2.5, and 5 is
        /// raised to 10, giving 0.1.
        /// </summary>
        internal static float Factor { get { return Mathf.Clamp(Size.Value, MinSize, MaxSize) / 100f; } }

        // Hides every entry but the menu key from the mod menu's page. Called
        // in a method of its own: HideEntries pulls in the library's code,
        // which may not be there.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ModMenuPage(ConfigFile config)
        {
            // Collects every bound entry except MenuKey.
            var own = new List<ConfigEntryBase>();
            foreach (var pair in config)
            {
                // A reference comparison, so only the MenuKey entry itself is left out.
                if (pair.Value != MenuKey)
                {
                    own.Add(pair.Value);
                }
            }
            ModMenuCustomisation.HideEntries(own);
        }

        // While our menu is open, keep the game paused with a free cursor and
        // skip the game's own pause update.
        private static bool PauseUpdatePrefix(PauseManager __instance)
        {
            // With our menu closed, the game's Update runs as usual; returning false skips it.
            if (!Menu.IsOpen)
            {
                return true;
            }
            // Set every frame, so the game cannot unpause while our menu is open.
            __instance.pause = true;
            if (Cursor.lockState != CursorLockMode.None)
            {
                Cursor.lockState = CursorLockMode.None;
            }
            if (!Cursor.visible)
            {
                Cursor.visible = true;
            }
            return false;
        }

        // An escape that closes our menu must not also reach the game pause or
        // whatever screen is open behind it, so PauseManager.Menu and
        // WindowPositionTween.Update are skipped while ours is open or the
        // escape is swallowed.
        private static bool EscapePrefix()
        {
            // Returning true lets the original method run; it is skipped while our menu is open or
            // an escape is being swallowed.
            return !Menu.IsOpen && !Menu.SwallowEscape;
        }

        internal static bool Ours { get { return On.Value; } }
        private static bool _hidGame; // we set the game's crosshair invisible: put its alpha back once

        // The game's crosshair alpha is made 0 right after its Update every
        // frame ours is on, and put back once when ours is turned off.
        private static void GameCrosshairPostfix(Crosshair __instance)
        {
            var picture = __instance.image;
            if (picture == null)
            {
                return;
            }
            var paint = picture.canvasRenderer;
            if (Ours)
            {
                _hidGame = true;
                // Writes the alpha only when it differs, so frames where it is already 0 change
                // nothing.
                if (paint.GetAlpha() != 0f)
                {
                    paint.SetAlpha(0f);
                }
            }
            else if (_hidGame)
            {
                // Cleared first, so the alpha is put back on one frame only.
                _hidGame = false;
                if (paint.GetAlpha() == 0f)
                {
                    // Restores the alpha to 1 only if it still reads 0, so a value the game has
                    // set in the meantime is kept.
                    paint.SetAlpha(1f);
                }
            }
        }

        // Only notes when the player's shot landed; the overlay picks the hit color from it.
        private static void HitPostfix()
        {
            LastHit = Time.unscaledTime;
        }

        private void Awake()
        {
            // Set first, because the rest of the plugin logs through it.
            Log = Logger;
            Log.LogInfo("ezCrosshair " + Version + " loaded. Brarafen was here.");
            gameObject.hideFlags = HideFlags.HideAndDontSave;

            On = Config.Bind("Crosshair", "Enabled", true, "Shows your crosshair instead of the game's.");
            Pick = Config.Bind("Crosshair", "Crosshair", Names[0], new ConfigDescription("Which crosshair.", new AcceptableValueList<string>(Names)));
            Tint = Config.Bind("Crosshair", "Color", Color.white, "Color of the crosshair. White keeps its own colors; the dark outline stays dark.");
            HitOn = Config.Bind("Crosshair", "Hit Color", false, "The crosshair turns the hit color for a moment when you hit someone.");
            HitTint = Config.Bind("Crosshair", "Hit Color Value", new Color(1f, 0.25f, 0.25f), "The color the crosshair turns when you hit someone.");
            // Whole percent of one picture pixel per screen pixel: 100 is 100%.
            Size = Config.Bind("Crosshair", "Size", 100, new ConfigDescription("Size of the crosshair in percent: 100 is one picture pixel to one screen pixel, at any resolution.", new AcceptableValueRange<int>(MinSize, MaxSize)));
            // Older versions stored the crosshair as Scale, a multiple of its
            // natural size: carry the value over, then drop the old entry.
            try
            {
                // OrphanedEntries holds the lines of the file that no Bind has claimed, which is
                // where an old Scale line is found. A Scale of 1.5 becomes 150; 0.05 becomes 5 and
                // is raised to 10.
                var orphans = AccessTools.Property(typeof(ConfigFile), "OrphanedEntries")?.GetValue(Config, null) as Dictionary<ConfigDefinition, string>;
                var old = new ConfigDefinition("Crosshair", "Scale");
                string raw;
                if (orphans != null && orphans.TryGetValue(old, out raw))
                {
                    // The old entry is dropped and the file saved even when its text does not
                    // parse.
                    orphans.Remove(old);
                    float scale;
                    if (float.TryParse(raw, NumberStyles.Float, CultureInfo.InvariantCulture, out scale))
                    {
                        Size.Value = Mathf.Clamp(Mathf.RoundToInt(scale * 100f), MinSize, MaxSize);
                    }
                    Config.Save();
                }
            }
            catch (Exception e)
            {
                Log.LogWarning("The old crosshair scale was not carried over: " + e.Message);
            }
            ShowScoped = Config.Bind("Crosshair", "Show While Scoped", false, "Keeps the crosshair on while you look through a scope.");
            MenuKey = Config.Bind("Keys", "Menu", KeyCode.F2, "Opens the crosshair menu.");
            MenuSpot = Config.Bind("Keys", "Menu Window", "0,0", "Where the menu window is, from the middle of the screen. Drag its top bar to move it, double-click the bar to center it.");

            // Draw ours instead of the game's: its alpha is forced 0 after
            // each of its updates.
            try
            {
                // All five patches share one try, so a failing patch leaves the ones after it
                // unapplied.
                var harmony = new Harmony(Guid);
                harmony.Patch(AccessTools.Method(typeof(Crosshair), "Update"),
                    postfix: new HarmonyMethod(typeof(EzCrosshairPlugin), nameof(GameCrosshairPostfix)));
                harmony.Patch(AccessTools.Method(typeof(Crosshair), "Hit"),
                    postfix: new HarmonyMethod(typeof(EzCrosshairPlugin), nameof(HitPostfix)));
                // While our menu is open the game stays paused with a free cursor.
                harmony.Patch(AccessTools.Method(typeof(PauseManager), "Update"),
                    prefix: new HarmonyMethod(typeof(EzCrosshairPlugin), nameof(PauseUpdatePrefix)));
                // An escape we closed our menu with must not also open the
                // game's own pause or move its windows.
                harmony.Patch(AccessTools.Method(typeof(PauseManager), "Menu"),
                    prefix: new HarmonyMethod(typeof(EzCrosshairPlugin), nameof(EscapePrefix)));
                harmony.Patch(AccessTools.Method(typeof(WindowPositionTween), "Update"),
                    prefix: new HarmonyMethod(typeof(EzCrosshairPlugin), nameof(EscapePrefix)));
            }
            catch (Exception e)
            {
                Log.LogError("Couldn't hide the game's crosshair: " + e);
            }
            // Any setting change, from any source, marks the overlay for a rebuild.
            Config.SettingChanged += (sender, e) => Overlay.Dirty = true;

            // Kept in a field so the replay hook can reach the overlay.
            _overlay = gameObject.AddComponent<Overlay>();
            gameObject.AddComponent<Menu>();

            if (Chainloader.PluginInfos.ContainsKey(ModMenuGuid))
            {
                try
                {
                    // Reached only when the library is loaded, so its types are never resolved
                    // without it.
                    ModMenuPage(Config);
                }
                catch (Exception e)
                {
                    Log.LogWarning("Mod Menu page failed: " + e.Message);
                }
            }
        }
    }
}
