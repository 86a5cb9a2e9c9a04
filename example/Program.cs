/*
 * Drives the game from console commands in place of a Unity player. Main registers the scenes
 * built in Scenes, starts the Init scene, then hands each input line to Run until input ends or
 * "quit" arrives. Run maps words to engine actions (button clicks, keys, touches, collisions) and
 * then advances one frame; blank, show, frames, quit and unknown commands skip that shared frame.
 * Show walks the active objects and asks Describe for one text per component, with OnEnabledCanvas
 * hiding UI under a disabled canvas and Scale giving world x scale.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example {
    /// Plays Unity's part: registers the scenes, starts at Init and runs the frames that the typed commands ask for.
    public static class Program {
        public static void Main() {
            Scenes.Register();
            Engine.Start("Init");
            string line;
            while ((line = Console.ReadLine()) != null && Run(line)) {
            }

            // Reached both at end of input and after "quit", so the engine shuts down either way.
            Engine.Quit();
        }

        /// Carries out one command line; false once it is "quit".
        public static bool Run(string line) {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (words.FirstOrDefault()) {
                case null:
                    return true;
                case "quit":
                    return false;
                case "show":
                    Show();
                    return true;
                case "frames":
                    // words[1] must parse as an integer; a count of zero or less runs no frames,
                    // and this case returns before the shared frame at the end.
                    for (var i = int.Parse(words[1]); i > 0; i--) {
                        Engine.Frame();
                    }

                    return true;
                case "click":
                    // The first enabled, interactable button whose name matches is clicked; if
                    // none matches, a message is printed and the frame below still runs.
                    var button = Engine.Components<Button>().FirstOrDefault(b => b.name == words[1] && b.enabled && b.interactable);
                    if (button != null) {
                        button.onClick.Invoke();
                    } else {
                        Console.WriteLine($"No active button {words[1]}");
                    }

                    break;
                case "key":
                    Input.PressKey(Enum.Parse<KeyCode>(words[1], true));
                    break;
                case "touch":
                    Input.fingerDown = true;
                    // The finger stays down at this position until "release"; the invariant
                    // culture makes "1.5" parse the same under any locale.
                    Input.fingerPosition = new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                    break;
                case "release":
                    Input.fingerDown = false;
                    break;
                case "hit":
                    var orb = Engine.Objects.FirstOrDefault(o => o.tag == "Orb" && o.activeInHierarchy);
                    // Needs an active Orb and the first active object with the given tag and an
                    // enabled Collider2D; Engine.Contact then decides the hit, e.g. inactive
                    // border walls give "No contact".
                    var other = Engine.Objects.FirstOrDefault(o => o.tag == words[1] && o.activeInHierarchy && o.GetComponent<Collider2D>() is Collider2D c && c.enabled);
                    if (orb == null || other == null || !Engine.Contact(orb, other)) {
                        Console.WriteLine($"No contact with {words[1]}");
                    }

                    break;
                default:
                    Console.WriteLine($"Unknown command: {line}");
                    return true;
            }

            // Clicks, keys, touches and hits take effect over this one frame.
            Engine.Frame();
            return true;
        }

        /// Prints one line per active object that shows something: texts, images, sprites, lines, buttons, playing audio.
        private static void Show() {
            Console.WriteLine($"-- {UnityEngine.SceneManagement.SceneManager.GetActiveScene().name} --");
            foreach (var go in Engine.Objects.Where(o => o.activeInHierarchy).ToArray()) {
                var parts = new StringBuilder();
                foreach (var component in go.GetComponents<Component>()) {
                    var part = Describe(component);
                    if (part != null) {
                        // Parts are joined with "; ", and objects with no describable part print
                        // nothing.
                        parts.Append(parts.Length > 0 ? "; " : "").Append(part);
                    }
                }

                if (parts.Length > 0) {
                    Console.WriteLine($"{go.name}: {parts}");
                }
            }
        }

        private static string Describe(Component component) {
            switch (component) {
                // Must stay first: it drops disabled graphics, and those under a disabled canvas,
                // before the text and image cases can match them.
                case Graphic graphic when !graphic.enabled || !OnEnabledCanvas(graphic.transform):
                    return null;
                case TextMeshProUGUI text:
                    // Alpha shows only below 1, e.g. a colour alpha of 0.5 prints "Hi" alpha 0.50.
                    return $"\"{text.text}\"" + (text.color.a < 1 ? $" alpha {text.color.a:0.00}" : "");
                case Image image:
                    return $"image {image.color}" + (image.sprite != null ? $" {image.sprite.name}" : "");
                case Button button when OnEnabledCanvas(button.transform):
                    return "button";
                case CanvasGroup group:
                    return $"alpha {group.alpha:0.00}";
                case SpriteRenderer sprite when sprite.enabled:
                    // The scale is the world x scale, e.g. local 2 under a parent of 0.5 prints
                    // 1.00.
                    return $"sprite {sprite.sprite?.name} at {(Vector2)sprite.transform.position} scale {Scale(sprite.transform):0.00} alpha {sprite.color.a:0.00}";
                case LineRenderer line when line.enabled && line.positionCount > 0:
                    var points = Enumerable.Range(0, line.positionCount).Select(i => ((Vector2)line.GetPosition(i)).ToString());
                    return $"line {line.startColor} {string.Join(" ", points)}";
                case AudioSource audio when audio.isPlaying:
                    return $"plays {audio.clip?.name} volume {audio.volume:0.00} pitch {audio.pitch:0.00}";
            }

            return null;
        }

        private static bool OnEnabledCanvas(Transform transform) {
            for (var t = transform; t != null; t = t.parent) {
                // Checks the transform itself and every ancestor; one disabled Canvas anywhere on
                // that path hides the element.
                if (t.GetComponent<Canvas>() is Canvas canvas && !canvas.enabled) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Multiplies localScale.x up to the root, where the null parent ends the recursion with 1;
        /// y, z and rotation are ignored.
        /// </summary>
        private static float Scale(Transform transform) => transform == null ? 1 : transform.localScale.x * Scale(transform.parent);
    }
}
