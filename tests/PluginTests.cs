/*
 * The plug-in's own jobs on loading: settings carried over from older versions, the game's
 * crosshair swapped for this one, the mod menu page and the STREPLAY hook.
 */
using System.IO;
using BepInEx.Configuration;
using ModMenu.Api;
using Streplay;
using UnityEngine;
using Xunit;

namespace EzCrosshair.Tests
{
    public class PluginTests
    {
        /// <summary>
        /// 1.5 becomes 150 as scale times 100, 0.05 would be 5 and ends at 10, and an unreadable
        /// scale falls back to 100.
        /// </summary>
        [Theory]
        [InlineData("1.5", 150)]
        [InlineData("0.05", 10)]
        [InlineData("big", 100)]
        public void OldScaleIsCarriedIntoSizeAndDropped(string scale, int size)
        {
            // The settings file holds only the old Scale entry before the plug-in loads over it.
            Game.Start("[Crosshair]\nScale = " + scale + "\n");

            Assert.Equal(size, EzCrosshairPlugin.Size.Value);
            string saved = File.ReadAllText(Game.ConfigFile);
            // The file is saved again on loading, with Scale gone and the carried Size written.
            Assert.DoesNotContain("Scale", saved);
            Assert.Contains("Size = " + size, saved);
        }

        [Fact]
        public void GameCrosshairIsHiddenWhileOursIsOnAndGivenBackOnce()
        {
            Game.Start();
            // The game's crosshair is hidden by setting its renderer's alpha, so alpha 0 means
            // ours has replaced it.
            var paint = Crosshair.Instance.image.canvasRenderer;
            Assert.Equal(0f, paint.GetAlpha());

            EzCrosshairPlugin.On.Value = false;
            Host.Step();
            Assert.Equal(1f, paint.GetAlpha());
            // Given back once: what the game sets after that is its own.
            paint.SetAlpha(0f);
            Host.Step();
            Assert.Equal(0f, paint.GetAlpha());
        }

        [Fact]
        public void ModMenuPageHidesEveryEntryButTheMenuKey()
        {
            // Registering the mod menu's guid makes the plug-in add its page.
            var plugin = Game.Start(null, EzCrosshairPlugin.ModMenuGuid);

            foreach (var pair in plugin.Config)
            {
                // Only the menu key is left visible; every other entry is hidden.
                Assert.Equal(pair.Value != (ConfigEntryBase)EzCrosshairPlugin.MenuKey, ModMenuCustomisation.Hidden.Contains(pair.Value));
            }
        }

        [Fact]
        public void StreplayReplaysShowThisCrosshairOverTheirCamera()
        {
            Game.Start(null, "1nf.streplay");
            var picture = Game.Find<UnityEngine.UI.RawImage>(i => i.name == "Crosshair");
            var view = new GameObject("Replay view");
            // A MainCamera of its own hides the picture until the replay hook takes that camera as
            // the view.
            view.AddComponent<Camera>().gameObject.tag = "MainCamera";
            Host.Step();
            Assert.False(picture.enabled);

            // With a replay active, binding the replay HUD marks the overlay dirty; the next frame
            // shows the picture and clears the mark.
            ReplayPlayer.Active = true;
            view.AddComponent<HudReplay>().Bind();
            Assert.True(Overlay.Dirty);
            Host.Step();
            Assert.True(picture.enabled);
            Assert.False(Overlay.Dirty);
        }
    }
}
