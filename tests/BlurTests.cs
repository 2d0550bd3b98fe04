/*
 * The menu's backdrop: the menu is drawn by its own camera over a blurred copy of the screen, which
 * the window's backdrop shows through.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace EzCrosshair.Tests
{
    public class BlurTests
    {
        [Fact]
        public void MenuIsDrawnByItsCameraOverABlurredScreen()
        {
            Game.Start();
            Game.Key(KeyCode.F2);
            Host.Step();
            var canvas = Game.Find<Canvas>(c => c.name == "ezCrosshair Menu");

            Assert.Same(Blur.MenuCamera(), canvas.worldCamera);
            Assert.All(canvas.GetComponentsInChildren<Transform>(true), t => Assert.Equal(Blur.MenuLayer, t.gameObject.layer));
            Assert.Equal(new Vector2Int(480, 270), new Vector2Int(Blur.Result.width, Blur.Result.height));
            var backdrop = Game.Find<RawImage>(i => i.name == "picture" && i.transform.parent.name == "blur");
            Assert.Same(Blur.Result, backdrop.texture);
            Assert.Equal(new Vector2(748f, 636f), ((RectTransform)backdrop.transform.parent).sizeDelta);
        }
    }
}
