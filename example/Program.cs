/*
 * The shortest start of the add-on, doing the host's part on the stand-in game: Boot loads a round
 * with a player, its HUD crosshair, the pause manager and a menu window, then registers and adds
 * EzCrosshairPlugin the way BepInEx's chainloader does. Main steps frames, opens and closes the
 * menu with its keys, and the plug-in's log is printed as it goes.
 */
using System;
using System.IO;
using BepInEx;
using BepInEx.Bootstrap;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace EzCrosshair.Example
{
    public static class Program
    {
        /// <summary>
        /// Loads a round of the stand-in game and then the plug-in, with its settings file kept in
        /// configDir.
        /// </summary>
        public static EzCrosshairPlugin Boot(string configDir)
        {
            SceneManager.LoadScene("Round");
            var hud = new GameObject("HUD").AddComponent<Canvas>();
            hud.sortingOrder = 5;
            var picture = new GameObject("Crosshair", typeof(RectTransform));
            picture.transform.SetParent(hud.transform, false);
            var cross = picture.AddComponent<Crosshair>();
            cross.image = picture.AddComponent<Image>();
            cross.player = new GameObject("Player").AddComponent<Player>();
            new GameObject("PauseManager").AddComponent<PauseManager>();
            new GameObject("Window").AddComponent<WindowPositionTween>();

            // BepInEx lists the plug-in before it adds it to its manager object.
            Paths.ConfigPath = configDir;
            Chainloader.PluginInfos[EzCrosshairPlugin.Guid] = new PluginInfo();
            var manager = new GameObject("BepInEx_Manager");
            UnityEngine.Object.DontDestroyOnLoad(manager);
            return manager.AddComponent<EzCrosshairPlugin>();
        }

        public static void Main()
        {
            Boot(Path.Combine(Path.GetTempPath(), "ezCrosshair-example"));
            Host.Step(2);
            Console.WriteLine("Opening the menu with F2, then closing it with Escape.");
            Host.Press(KeyCode.F2);
            Host.Step();
            Host.Release(KeyCode.F2);
            Host.Step();
            Console.WriteLine("Game paused behind the menu: " + PauseManager.Instance.pause);
            Host.Press(KeyCode.Escape);
            Host.Step();
            Host.Release(KeyCode.Escape);
            Host.Step();
            Console.WriteLine("Game paused after closing it: " + PauseManager.Instance.pause);
        }
    }
}
