/*
 * The menu: opened by its key over a paused game, closed by escape without the game seeing it, its
 * controls writing the settings, and its window dragged by the title.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace EzCrosshair.Tests
{
    /// <summary>
    /// Drives the open menu only through its own controls, the host's keys and typed text, and the
    /// pointer handlers, then reads the result back from the plug-in's settings.
    /// </summary>
    public class MenuTests
    {
        /// <summary>
        /// Picks the single button with a child text equal to label; when row is given, the
        /// button's parent must also hold a text equal to row, which tells apart "on" and "off"
        /// buttons that recur on several rows. Find uses Single, so no match or two matches throws,
        /// and a frame runs after the click so the menu can take it in.
        /// </summary>
        static void Click(string label, string row = null)
        {
            Game.Find<Button>(b => b.GetComponentsInChildren<TMP_Text>().Any(t => t.text == label)
                && (row == null || b.transform.parent.GetComponentsInChildren<TMP_Text>().Any(t => t.text == row)))
                .onClick.Invoke();
            Host.Step();
        }

        /// <summary>
        /// The box must be the selected object before typing, or the host's text goes nowhere; the
        /// frame after lets the box take the characters in.
        /// </summary>
        static void Type(TextBox box, string text)
        {
            EventSystem.current.SetSelectedGameObject(box.gameObject);
            Host.Type(text);
            Host.Step();
        }

        [Fact]
        public void MenuKeyOpensOverAPausedGameAndEscapeClosesItUnseen()
        {
            Game.Start();
            // Taken before the menu opens, so this is the game's own window and not the menu's.
            var window = Object.FindObjectOfType<WindowPositionTween>();
            Game.Key(KeyCode.F2);
            Assert.True(Menu.IsOpen);
            Assert.True(PauseManager.Instance.pause);
            Assert.Equal(CursorLockMode.None, Cursor.lockState);

            // Escape turns the pause off, closes the menu, and leaves the game's window shown,
            // which shows the press did not also reach the game.
            Game.Key(KeyCode.Escape);
            Assert.False(Menu.IsOpen);
            Assert.False(PauseManager.Instance.pause);
            Assert.True(window.shown);
            // Once the key has been seen up, escape reaches the game again.
            Host.Step();
            Game.Key(KeyCode.Escape);
            Assert.True(PauseManager.Instance.pause);
        }

        [Fact]
        public void ControlsWriteTheSettings()
        {
            Game.Start();
            Game.Key(KeyCode.F2);

            // Picture tiles carry their name in a Hover; the tile's button picks that picture.
            Game.Find<Hover>(h => h.Text == "star").GetComponent<Button>().onClick.Invoke();
            Assert.Equal("star", EzCrosshairPlugin.Pick.Value);
            // The red swatch is found by its Image colour alone.
            Game.Find<Button>(b => b.GetComponent<Image>().color == new Color(1f, 0f, 0f)).onClick.Invoke();
            Assert.Equal(new Color(1f, 0f, 0f), EzCrosshairPlugin.Tint.Value);
            // The box now reads "ff0000" because the swatch wrote it; six backspaces clear it
            // before the new hex is typed.
            Type(Game.Find<TextBox>(b => b.text == "ff0000"), "\b\b\b\b\b\b00ff00");
            Assert.Equal(new Color(0f, 1f, 0f), EzCrosshairPlugin.Tint.Value);
            // Typing 5 and enter leaves the size at 10, the same lowest size an old scale of 0.05
            // is carried to, and the slider is moved to match.
            Type(Game.Find<TextBox>(b => b.text == "100"), "5\n");
            Assert.Equal(10, EzCrosshairPlugin.Size.Value);
            Assert.Equal(10f, Game.Find<Slider>(s => true).value);
            // After a slider move, leaving the box unchanged keeps the size the slider set.
            Game.Find<Slider>(s => true).value = 250f;
            // Found as "250", which shows the slider's move was written into the box.
            var sizeBox = Game.Find<TextBox>(b => b.text == "250");
            EventSystem.current.SetSelectedGameObject(sizeBox.gameObject);
            EventSystem.current.SetSelectedGameObject(null);
            Assert.Equal("250", sizeBox.text);
            // "on" also appears on other rows, so the row caption picks the scoped one.
            Click("on", "show while scoped");
            Assert.True(EzCrosshairPlugin.ShowScoped.Value);
            Click("off", "use this crosshair");
            Assert.False(EzCrosshairPlugin.On.Value);
        }

        [Fact]
        public void MenuKeyIsRebound()
        {
            Game.Start();
            Game.Key(KeyCode.F2);
            // The button labelled with the key starts waiting for a new key; escape ends the wait
            // without closing the menu and leaves F2 bound.
            Click("f2");
            Game.Key(KeyCode.Escape);
            Assert.True(Menu.IsOpen);
            Assert.Equal(KeyCode.F2, EzCrosshairPlugin.MenuKey.Value);

            Click("f2");
            // The mouse press does not end the wait; G does and is bound, and the next G then
            // closes the menu.
            Game.Key(KeyCode.Mouse0);
            Game.Key(KeyCode.G);
            Assert.Equal(KeyCode.G, EzCrosshairPlugin.MenuKey.Value);
            Game.Key(KeyCode.G);
            Assert.False(Menu.IsOpen);
        }

        [Fact]
        public void TitleDragMovesTheWindowAndADoubleClickCentresIt()
        {
            Game.Start();
            Game.Key(KeyCode.F2);
            var drag = Game.Find<WindowDrag>(d => true);
            // The delta drags 40 right and far down; the saved spot of "40,-222" shows the
            // sideways move is kept whole while the downward one stops at -222.
            var e = new PointerEventData(EventSystem.current) { delta = new Vector2(40f, -5000f), clickCount = 1 };

            drag.OnPointerDown(e);
            drag.OnBeginDrag(e);
            drag.OnDrag(e);
            drag.OnEndDrag(e);
            drag.OnPointerClick(e);
            Assert.Equal("40,-222", EzCrosshairPlugin.MenuSpot.Value);
            // Closing and reopening builds a new window, which must open at the saved spot, so
            // WindowDrag is looked up again afterwards.
            Game.Key(KeyCode.F2);
            Game.Key(KeyCode.F2);
            Assert.Equal(new Vector2(40f, -222f), Game.Find<WindowDrag>(d => true).Window.anchoredPosition);

            drag = Game.Find<WindowDrag>(d => true);
            // A double click in the frames just after the window reopened leaves it in place;
            // after 30 more frames the same double click centres it and saves "0,0".
            e.clickCount = 2;
            drag.OnPointerDown(e);
            drag.OnPointerClick(e);
            Assert.Equal(new Vector2(40f, -222f), drag.Window.anchoredPosition);
            Host.Step(30);
            drag.OnPointerDown(e);
            drag.OnPointerClick(e);
            Assert.Equal(Vector2.zero, drag.Window.anchoredPosition);
            Assert.Equal("0,0", EzCrosshairPlugin.MenuSpot.Value);
        }

        [Fact]
        public void TileTipShowsThePictureName()
        {
            Game.Start();
            Game.Key(KeyCode.F2);
            // The pointer position gives the tip a place on screen to appear.
            var e = new PointerEventData(EventSystem.current) { position = new Vector2(800f, 500f) };

            Game.Find<Hover>(h => h.Text == "cross").OnPointerEnter(e);
            // The tip is the "cross" text with no Hover above it, so the tile's own text is not
            // mistaken for it.
            var tip = Game.Find<TextMeshProUGUI>(t => t.text == "cross" && t.GetComponentInParent<Hover>() == null);
            Assert.True(tip.isActiveAndEnabled);
            Game.Find<Hover>(h => h.Text == "cross").OnPointerExit(e);
            Assert.False(tip.isActiveAndEnabled);
        }
    }
}
