using System;
using System.Globalization;
using System.Linq;
using LegendaryKart;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>Plays the engine's part: fills the scene table, loads scene 0, runs the frames and takes the commands.</summary>
    public class Game
    {
        public const string Usage = "commands: click NAME, tap left|right, swipe left|right, back, wait SECONDS, show, quit";

        public Game(string prefsFile = null)
        {
            if (prefsFile != null)
                Engine.UsePrefsFile(prefsFile);
            Engine.AddScene("Lobby", 0, Scenes.Lobby);
            Engine.AddScene("Game", 1, Scenes.Race);
            SceneManager.LoadScene(0);
            Engine.Frame();
            Engine.Frame();
        }

        /// <summary>Runs one command; false once the program should end.</summary>
        public bool Do(string line)
        {
            var words = line.Trim().Split(' ', 2);
            string arg = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "click": Click(arg); break;
                case "tap": Touch(arg, false); break;
                case "swipe": Touch(arg, true); break;
                case "back":
                    Engine.PressKey(KeyCode.Escape);
                    Engine.Frame();
                    break;
                case "wait" when float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                    for (int i = 0; i < Math.Round(seconds * 60); i++)
                        Engine.Frame();
                    break;
                case "show": Show(); break;
                case "quit": return false;
                case "": break;
                default: Console.WriteLine(Usage); break;
            }
            return true;
        }

        public void Quit() => Engine.Quit();

        static void Click(string name)
        {
            var button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name && b.enabled && b.interactable);
            if (button == null)
            {
                Console.WriteLine($"no active, interactable button \"{name}\"");
                return;
            }
            button.onClick.Invoke();
            Engine.Frame();
        }

        /// <summary>A tap touches the left or right half of the screen; a swipe drags a finger that way.</summary>
        static void Touch(string side, bool swipe)
        {
            var pad = Object.FindObjectsOfType<TouchPad>().FirstOrDefault();
            if (pad == null || side != "left" && side != "right")
            {
                Console.WriteLine(pad == null ? "no touch pad in this scene" : Usage);
                return;
            }
            float sign = side == "right" ? 1f : -1f;
            var start = new Vector2(Screen.width * (swipe ? 0.5f : 0.5f + sign * 0.25f), Screen.height / 2f);
            var drag = new Vector2(swipe ? sign * 100f : 0f, 0f);
            ((IPointerDownHandler)pad).OnPointerDown(new PointerEventData { position = start });
            if (swipe)
                ((IDragHandler)pad).OnDrag(new PointerEventData { position = new Vector2(start.x + drag.x, start.y), delta = drag });
            ((IPointerUpHandler)pad).OnPointerUp(new PointerEventData { position = new Vector2(start.x + drag.x, start.y), delta = drag });
            Engine.Frame();
        }

        static void Show()
        {
            foreach (var t in Object.FindObjectsOfType<Transform>().Where(t => t.name.EndsWith("Panel") || t.name.EndsWith("Dialog")))
                Console.WriteLine($"open {t.name}");
            foreach (var t in Object.FindObjectsOfType<Text>().Where(t => t.enabled))
                Console.WriteLine($"text {t.name}: {t.text.Replace('\n', ' ')}");
            foreach (var i in Object.FindObjectsOfType<Image>().Where(i => i.enabled))
                Console.WriteLine(FormattableString.Invariant($"image {i.name}: {i.fillAmount:0.00}"));
            foreach (var s in Object.FindObjectsOfType<Slider>())
                Console.WriteLine(FormattableString.Invariant($"slider {s.name}: {s.value:0.00}"));
            foreach (var b in Object.FindObjectsOfType<Button>().Where(b => b.enabled))
                Console.WriteLine($"button {b.name}{(b.interactable ? "" : " (disabled)")}");
            foreach (var car in Object.FindObjectsOfType<CarController>())
                Console.WriteLine($"player at {car.transform.position}");
        }
    }
}
