/*
 * Starts each test on a fresh stand-in game: clears what the last one left in the engine, BepInEx,
 * Harmony and the stand-ins, then loads the plug-in through the example's start and runs a frame.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx.Bootstrap;
using EzCrosshair.Example;
using HarmonyLib;
using ModMenu.Api;
using Streplay;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EzCrosshair.Tests
{
    internal static class Game
    {
        public static string ConfigFile;

        /// <summary>Loads the plug-in over a settings file holding cfg, beside the given plug-ins.</summary>
        public static EzCrosshairPlugin Start(string cfg = null, params string[] plugins)
        {
            Host.Reset();
            new Harmony("tests").UnpatchAll();
            Chainloader.PluginInfos.Clear();
            foreach (var guid in plugins) Chainloader.PluginInfos[guid] = new BepInEx.PluginInfo();
            Screen.width = 1920;
            Screen.height = 1080;
            ReplayPlayer.Active = false;
            ModMenuCustomisation.Hidden.Clear();
            // The menu keeps its window spot for the run, as one game runs the plug-in once.
            typeof(Menu).GetField("spot", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            string dir = Directory.CreateTempSubdirectory("ezCrosshair").FullName;
            ConfigFile = Path.Combine(dir, EzCrosshairPlugin.Guid + ".cfg");
            if (cfg != null) File.WriteAllText(ConfigFile, cfg);
            var plugin = Program.Boot(dir);
            // Past the frames in which a text field of the last test would carry its focus over.
            Host.Step(3);
            return plugin;
        }

        /// <summary>Presses the key for one frame and lets it go on the next.</summary>
        public static void Key(KeyCode key)
        {
            Host.Press(key);
            Host.Step();
            Host.Release(key);
            Host.Step();
        }

        public static T Find<T>(Func<T, bool> match) where T : UnityEngine.Object
        {
            return Resources.FindObjectsOfTypeAll<T>().Single(match);
        }
    }
}
