/*
 * The overlay: the picked picture at the middle of the screen, at its size, shown only while the
 * game's own crosshair would be.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace EzCrosshair.Tests
{
    /// <summary>
    /// Reads the picture's state only after a frame has run, since the overlay updates itself per
    /// frame.
    /// </summary>
    public class OverlayTests
    {
        /// <summary>
        /// The single RawImage named "Crosshair" is the overlay picture; Single throws if the
        /// overlay made none or more than one.
        /// </summary>
        static RawImage Picture() { return Game.Find<RawImage>(i => i.name == "Crosshair"); }

        [Fact]
        public void PickIsShownCentredAtItsSizeOverTheHud()
        {
            Game.Start();
            EzCrosshairPlugin.Pick.Value = "plus";
            EzCrosshairPlugin.Size.Value = 250;
            // Width stays 1920 from Game.Start; only the height changes, to show the scale does
            // not follow it.
            Screen.height = 2160;
            Host.Step();

            var picture = Picture();
            var tex = Pictures.Get("plus");
            Assert.True(picture.enabled);
            Assert.Same(tex, picture.texture);
            // One picture pixel to 2.5 screen pixels, whatever the screen's height.
            var size = new Vector2(Mathf.RoundToInt(tex.width * 2.5f), Mathf.RoundToInt(tex.height * 2.5f));
            Assert.Equal(size, picture.rectTransform.sizeDelta);
            // The picture's lower-left corner sits at the floored half of the space left over; for
            // a picture 10 pixels wide, size.x is 25 and x is Floor(1895 / 2) = 947.
            Assert.Equal(new Vector2(Mathf.Floor((1920 - size.x) / 2), Mathf.Floor((2160 - size.y) / 2)),
                picture.rectTransform.anchoredPosition);
            // Sorting order 5 is what puts the picture over the game's HUD.
            Assert.Equal(5, picture.canvas.sortingOrder);
        }

        [Fact]
        public void PictureHidesWheneverTheGameHidesItsCrosshair()
        {
            Game.Start();
            var cross = Crosshair.Instance;
            // Kept across loads so the crosshair and player are still there after the scene
            // changes at the end.
            UnityEngine.Object.DontDestroyOnLoad(cross.image.canvas.gameObject);
            UnityEngine.Object.DontDestroyOnLoad(cross.player.gameObject);
            // Scope aiming is allowed and both sprites are given before isAiming is turned on
            // below.
            cross.canScopeAim = true;
            cross.aimCrosshair = new Sprite();
            cross.invisibleCrosshair = new Sprite();
            // Each case hides the picture with one action and must bring it back with the other, a
            // frame after each.
            Action<Action, Action> hides = (hide, show) =>
            {
                hide();
                Host.Step();
                Assert.False(Picture().enabled);
                show();
                Host.Step();
                Assert.True(Picture().enabled);
            };

            hides(() => EzCrosshairPlugin.On.Value = false, () => EzCrosshairPlugin.On.Value = true);
            hides(() => cross.enabled = false, () => cross.enabled = true);
            hides(() => cross.image.canvas.enabled = false, () => cross.image.canvas.enabled = true);
            // A second camera tagged MainCamera, such as a spectator view, hides the picture while
            // it is enabled.
            var camera = new GameObject("Spectator").AddComponent<Camera>();
            camera.gameObject.tag = "MainCamera";
            hides(() => camera.enabled = true, () => camera.enabled = false);
            // Aiming hides the picture; turning ShowScoped on brings it back while still aiming.
            hides(() => cross.player.isAiming = true, () => EzCrosshairPlugin.ShowScoped.Value = true);
            hides(() => SceneManager.LoadScene("MainMenu"), () => SceneManager.LoadScene("Round"));
        }

        [Fact]
        public void NameWithNoStoredPictureGivesNoneAndEveryOfferedNameGivesOne()
        {
            Game.Start();

            Assert.Null(Pictures.Get("no such crosshair"));
            Assert.All(EzCrosshairPlugin.Names, name => Assert.NotNull(Pictures.Get(name)));
        }

        [Fact]
        public void HitTurnsThePictureTheHitColorForAMomentWhileHitColorIsOn()
        {
            Game.Start();
            var color = new Color(0f, 1f, 0f);
            var hitColor = new Color(1f, 0f, 0f);
            EzCrosshairPlugin.Tint.Value = color;
            EzCrosshairPlugin.HitTint.Value = hitColor;
            // HitOn decides whether a hit shows the hit colour; in both cases the normal colour
            // returns within 30 frames.
            Action<bool, Color> hit = (on, during) =>
            {
                EzCrosshairPlugin.HitOn.Value = on;
                Crosshair.Instance.Hit();
                Host.Step();
                Assert.Equal(during, Picture().color);
                // Half a second later the moment is over.
                Host.Step(30);
                Assert.Equal(color, Picture().color);
            };

            hit(true, hitColor);
            hit(false, color);
        }
    }
}
