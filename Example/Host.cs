/*
 * Drives the game without the engine's player. Start registers the scenes, loads scene 0, invokes
 * the game's start-up methods and runs one frame. Run then parses one text command and turns it
 * into engine calls, mostly ending in one or more frames of FrameTime, so a click or a drawn point
 * takes effect before the next command. Look and Shows write each active object, its screen
 * position and a summary of its components to the TextWriter given at construction.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Game.Scripts.Entities;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// What the engine's player does for the game: loads the first scene, runs the start-up methods,
    /// runs frames at 60 a second and feeds input, one typed command at a time.
    /// </summary>
    public class Host
    {
        /// <summary>
        /// One frame at 60 a second, about 0.0167 seconds; Wait and every command that advances
        /// time step in units of this.
        /// </summary>
        public const float FrameTime = 1f / 60;

        readonly TextWriter _output;

        public Host(TextWriter output) => _output = output;

        public void Start(string eventsUrl, int? seed = null)
        {
            Engine.Reset();
            // A seed makes the random draws repeat from run to run; without one the random state
            // is left untouched.
            if (seed.HasValue)
                UnityEngine.Random.InitState(seed.Value);
            // Registration comes before the load so that build index 0 has a builder when it is
            // asked for.
            Scenes.Register(eventsUrl);
            SceneManager.LoadSceneAsync(0, LoadSceneMode.Additive);
            // Takes every static method, public or not, of any type in the assembly that holds
            // SharedUi and carries RuntimeInitializeOnLoadMethod, and invokes each with no
            // arguments after scene 0 has been requested.
            foreach (var method in typeof(SharedUi).Assembly.GetTypes()
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(m => m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute))))
                method.Invoke(null, null);
            // One frame so start-up work is processed before the first command is read.
            Engine.Frame(FrameTime);
        }

        /// <summary>Runs one command; false once the program is to end.</summary>
        public bool Run(string command)
        {
            // Empty entries are dropped, so repeated spaces do no harm and a blank line gives no
            // words at all.
            var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Each word after the first is parsed as an invariant-culture float, and a word that
            // fails becomes NaN: 'draw 1 2 x 4' gives 1, 2, NaN, 4.
            var numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out var n) ? n : float.NaN).ToArray();
            switch (words.FirstOrDefault())
            {
                // A blank line runs nothing and lets no frame pass.
                case null:
                    return true;
                // Exactly one number, not negative; a NaN argument fails the comparison and falls
                // through to the unknown-command message.
                case "wait" when numbers.Length == 1 && numbers[0] >= 0:
                    Wait(numbers[0]);
                    return true;
                // At least two x,y pairs, an even count and no NaN; 'draw 0 0 5' has three numbers
                // and is rejected.
                case "draw" when numbers.Length >= 4 && numbers.Length % 2 == 0 && !numbers.Any(float.IsNaN):
                    Draw(numbers);
                    return true;
                case "click" when words.Length >= 2:
                    // The optional third word picks the Nth active object with that name, counting
                    // from 1; a missing or non-integer third word means 1.
                    Click(words[1], words.Length > 2 && int.TryParse(words[2], out var n) ? n : 1);
                    return true;
                case "look":
                    Look();
                    return true;
                case "pause":
                case "resume":
                    // One case serves both words, and the first word decides which state is sent;
                    // a frame then lets the game react.
                    Engine.SendPause(words[0] == "pause");
                    Engine.Frame(FrameTime);
                    return true;
                case "quit":
                    // Returns false without running another frame, which tells the caller to stop
                    // reading commands.
                    Engine.SendQuit();
                    return false;
                default:
                    _output.WriteLine($"Unknown command: {command.Trim()}");
                    return true;
            }
        }

        public void Wait(float seconds)
        {
            // Rounds to the nearest whole frame: 0.5 seconds runs 30 frames, and 0.005 seconds
            // rounds to 0 and runs none.
            for (int i = Mathf.RoundToInt(seconds / FrameTime); i > 0; i--)
                Engine.Frame(FrameTime);
        }

        void Draw(float[] points)
        {
            // Index of the last x,y pair: eight numbers give pairs 0 to 3.
            int last = points.Length / 2 - 1;
            for (int i = 0; i <= last; i++)
            {
                // Each point is the mouse position for one frame; the first flag is true only for
                // the first point and the second only for the last, which marks where the stroke
                // starts and ends.
                Engine.SetMouse(new Vector3(points[2 * i], points[2 * i + 1]), i == 0, i == last);
                Engine.Frame(FrameTime);
            }
        }

        void Click(string name, int index)
        {
            // Only active objects count, in Engine.objects order; an index of 0 or below acts as
            // 1, and an index past the matches gives null.
            var target = Engine.objects.Where(o => o.name == name && o.activeInHierarchy).Skip(index - 1).FirstOrDefault();
            var button = target?.GetComponent<Button>();
            var toggle = target?.GetComponent<Toggle>();
            var handler = target?.GetComponent<IPointerClickHandler>();
            // A button is checked first, and one that is not interactable is only reported;
            // otherwise a toggle flips, then any other pointer-click handler gets a new event on
            // the current EventSystem.
            if (target == null)
                _output.WriteLine($"No active object is named {name}");
            else if (button != null && !button.interactable)
                _output.WriteLine($"{name} is not interactable");
            else if (button != null)
                button.onClick.Invoke();
            else if (toggle != null)
                toggle.isOn = !toggle.isOn;
            else if (handler != null)
                handler.OnPointerClick(new PointerEventData(EventSystem.current));
            else
                _output.WriteLine($"{name} takes no clicks");
            // A frame passes even when nothing was clicked, so time moves on for every click
            // command.
            Engine.Frame(FrameTime);
        }

        /// <summary>Each active object with its screen position and what shows on it.</summary>
        public void Look()
        {
            // Camera.main can be null before a camera tagged MainCamera exists, and world
            // positions are then printed unconverted.
            var camera = Camera.main;
            foreach (var gameObject in Engine.objects.Where(o => o.activeInHierarchy).ToList())
            {
                var position = gameObject.transform.position;
                // RectTransform objects already stand at screen positions; others are converted
                // through the camera.
                if (!(gameObject.transform is RectTransform) && camera != null)
                    position = camera.WorldToScreenPoint(position);
                // Coordinates print rounded to whole numbers, for example 'Play @ 540,600
                // [button]'.
                _output.WriteLine($"{gameObject.name} @ {position.x:0},{position.y:0}{Shows(gameObject)}");
            }
        }

        static string Shows(GameObject gameObject)
        {
            string shows = "";
            foreach (var component in gameObject.components)
            {
                // Each matching component appends its own text with a leading space, in component
                // order, and any other component adds nothing. An Image shows its fill only below
                // 1, as ' fill 0.25'.
                shows += component switch
                {
                    Text text => $" \"{text.text}\"",
                    Image image => (image.sprite != null ? $" sprite {image.sprite.name}" : "") + (image.fillAmount < 1 ? $" fill {image.fillAmount:0.00}" : ""),
                    Button button => button.interactable ? " [button]" : " [button, not interactable]",
                    Toggle toggle => toggle.isOn ? " [on]" : " [off]",
                    SpriteRenderer renderer when gameObject.CompareTag("Rock") => $" sprite {renderer.sprite.name}",
                    Fish fish => fish.isRock ? " rock" : $" fish group {fish.Group} size {fish.Size}",
                    CurrencyObject _ => " coin",
                    CollectionItem item => item.HasCollectible ? " owned" : " locked",
                    Animator animator when animator.trigger != null => $" buttons {animator.trigger}",
                    ParticleSystem particles when particles.isPlaying => " particles playing",
                    _ => ""
                };
            }
            return shows;
        }
    }
}
