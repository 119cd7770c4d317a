// Stand-in for the Unity engine, host side (not Unity API): loads the scene, runs frames, delivers
// clicks, drags and keys, prints the screen, and runs a command loop over a TextReader.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public class Player
    {
        public const float FrameTime = 1 / 30f;

        /// <summary>
        /// Starts an empty scene; the objects the host creates from now on belong to it.
        /// </summary>
        public Player()
        {
            Scene.Reset();
        }

        /// <summary>
        /// Exceptions thrown by scripts, which were logged and passed over.
        /// </summary>
        public IReadOnlyList<Exception> Errors => Scene.Errors;

        /// <summary>
        /// Takes a root object out of the scene: a template for Instantiate, with no life cycle.
        /// </summary>
        public static GameObject MakeTemplate(GameObject go)
        {
            Scene.Roots.Remove(go);
            return go;
        }

        public static void AddResource(string path, Object asset)
        {
            Resources.Assets[path] = asset;
        }

        /// <summary>
        /// Wakes the scene and runs its first frame.
        /// </summary>
        public void LoadScene()
        {
            Scene.Loaded = true;
            foreach (var root in Scene.Roots.ToArray())
            {
                Scene.Wake(root);
            }
            Frame();
        }

        /// <summary>
        /// While a web request is in flight, a frame waits up to its own length in real time for it.
        /// </summary>
        public void Frame(float deltaTime = FrameTime)
        {
            var watch = Stopwatch.StartNew();
            while (AsyncOperation.Pending.Count > 0 && !AsyncOperation.Pending.Exists(o => o.Ready) && watch.Elapsed.TotalSeconds < deltaTime)
            {
                Thread.Sleep(1);
            }
            Scene.Frame(deltaTime);
        }

        public void Wait(float seconds)
        {
            for (var time = 0f; time < seconds - 0.0001f; time += FrameTime)
            {
                Frame();
            }
        }

        /// <summary>
        /// Clicks an active, interactable button found by name or path.
        /// </summary>
        public bool Click(string path)
        {
            var button = GameObject.Find(path)?.GetComponent<Button>();
            if (button == null || !button.interactable || !button.enabled)
            {
                return false;
            }
            Scene.Guard(button.onClick.Invoke);
            Frame();
            return true;
        }

        /// <summary>
        /// Drags an object from where it is onto the target's position.
        /// </summary>
        public bool Drag(string path, string targetPath)
        {
            var go = GameObject.Find(path);
            var target = GameObject.Find(targetPath);
            if (go == null || target == null)
            {
                return false;
            }
            var eventData = new PointerEventData { position = go.transform.position };
            Handler<IBeginDragHandler>(go)?.OnBeginDrag(eventData);
            Frame();
            eventData.position = target.transform.position;
            Handler<IDragHandler>(go)?.OnDrag(eventData);
            Frame();
            Handler<IEndDragHandler>(go)?.OnEndDrag(eventData);
            Frame();
            return true;
        }

        private static T Handler<T>(GameObject go) where T : class
        {
            for (var transform = go.transform; transform != null; transform = transform.parent)
            {
                var handler = transform.GetComponent<T>();
                if (handler != null)
                {
                    return handler;
                }
            }
            return null;
        }

        public void PressKey(KeyCode key)
        {
            Input.KeysDown.Add(key);
            Frame();
            Input.KeysDown.Clear();
        }

        /// <summary>
        /// Prints each active Text, Button (with its position) and Image of the scene by path.
        /// </summary>
        public void Show(TextWriter output)
        {
            foreach (var go in Scene.ActiveObjects())
            {
                var path = PathOf(go.transform);
                foreach (var component in go.Components)
                {
                    if (component is Text text)
                    {
                        output.WriteLine(path + ": \"" + text.text + "\"" + Alpha(text.color));
                    }
                    else if (component is Button button)
                    {
                        output.WriteLine(path + " [button" + (button.interactable ? "" : ", disabled") + "] at " + (Vector2)go.transform.position);
                    }
                    else if (component is Image image)
                    {
                        var sprite = image.sprite == null ? "blank" : "sprite " + (image.sprite.name == null ? "" : image.sprite.name + " ") + image.sprite.rect;
                        output.WriteLine(path + " [image " + sprite + "]" + Alpha(image.color));
                    }
                }
            }
        }

        private static string Alpha(Color color)
        {
            return color.a < 1 ? " alpha " + color.a.ToString("0.00", CultureInfo.InvariantCulture) : "";
        }

        private static string PathOf(Transform transform)
        {
            var name = transform.name;
            if (transform.parent != null && transform.parent.Children.FindAll(t => t.name == name).Count > 1)
            {
                name += "[" + transform.GetSiblingIndex() + "]";
            }
            return transform.parent == null ? name : PathOf(transform.parent) + "/" + name;
        }

        /// <summary>
        /// show | click NAME | drag NAME TARGET | wait SECONDS | key escape | quit
        /// </summary>
        public void Run(TextReader input, TextWriter output)
        {
            output.WriteLine("commands: show | click NAME | drag NAME TARGET | wait SECONDS | key escape | quit");
            string line;
            while ((line = input.ReadLine()) != null)
            {
                var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                var command = words.Length > 0 ? words[0] : "";
                if (command == "quit")
                {
                    return;
                }
                if (command == "show" && words.Length == 1)
                {
                    Show(output);
                }
                else if (command == "click" && words.Length == 2)
                {
                    if (!Click(words[1]))
                    {
                        output.WriteLine("no active, interactable button " + words[1]);
                    }
                }
                else if (command == "drag" && words.Length == 3)
                {
                    if (!Drag(words[1], words[2]))
                    {
                        output.WriteLine("no active object " + words[1] + " or " + words[2]);
                    }
                }
                else if (command == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
                {
                    Wait(seconds);
                }
                else if (command == "key" && words.Length == 2 && words[1] == "escape")
                {
                    PressKey(KeyCode.Escape);
                }
                else if (command != "")
                {
                    output.WriteLine("unknown command: " + line.Trim());
                }
            }
        }
    }
}
