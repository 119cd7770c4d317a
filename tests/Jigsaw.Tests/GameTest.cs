using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Entities;
using Example;
using GARTALIO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Jigsaw.Tests
{
    /// <summary>
    /// Runs the game as the example joins it: a fresh scene, empty prefs and fresh singletons.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly Player Player = new Player();
        protected readonly StringWriter Log = new StringWriter();
        private readonly TextWriter _console = Console.Out;

        static GameTest()
        {
            // The game's fixed server URL reaches the stand-in picture server as README says.
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:8098");
        }

        protected GameTest()
        {
            Console.SetOut(Log);
            PlayerPrefs.FilePath = null;
            SetField(typeof(GameData), null, "_gameData", null);
            SetField(typeof(UserData), null, "_userData", null);
            SetField(GartaLioClient.BusiApi.GetType(), GartaLioClient.BusiApi, "_userAmount", null);
            SetField(GartaLioClient.BusiApi.GetType(), GartaLioClient.BusiApi, "_isWxBind", false);
            SetField(GartaLioClient.BusiApi.GetType(), GartaLioClient.BusiApi, "_floatRedPacketRewardConfigs", new List<GARTALIO.Entities.XSRedPacketRewardConfig>());
            SceneBuilder.Build();
        }

        private static void SetField(Type type, object target, string name, object value)
        {
            type.GetField(name, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance).SetValue(target, value);
        }

        protected static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        protected static GameObject Find(string path)
        {
            return GameObject.Find(path);
        }

        protected static string TextOf(string path)
        {
            return Find(path).GetComponent<Text>().text;
        }

        protected static T Scene<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        /// <summary>
        /// Runs frames until the condition holds, for at most the given game time.
        /// </summary>
        protected bool WaitUntil(Func<bool> condition, float seconds = 10)
        {
            for (var time = 0f; time < seconds; time += Player.FrameTime)
            {
                if (condition())
                {
                    return true;
                }
                Player.Frame();
            }
            return condition();
        }

        /// <summary>
        /// Drags and runs frames until no piece is on its way to a slot.
        /// </summary>
        protected void Drop(string piece, string target)
        {
            Assert.True(Player.Drag(piece, target));
            Assert.True(WaitUntil(() => Find("MovingLayer").transform.childCount == 0));
        }

        protected string SlotOf(string piece)
        {
            return Find(piece).transform.parent.name;
        }

        /// <summary>
        /// Puts the four pieces into their own slots and waits for the Next button.
        /// </summary>
        protected void SolveLevel()
        {
            for (var i = 0; i < 4; i++)
            {
                Drop("Piece" + i, "BigSlot" + i);
            }
            Assert.True(WaitUntil(() => Find("BtnGoToLevel") != null));
        }

        /// <summary>
        /// The toast showing now, then those waiting.
        /// </summary>
        protected static List<string> Toasts()
        {
            var manager = Scene<Widgets.ToastManager>();
            var texts = new List<string>();
            if (manager != null)
            {
                var current = Field<Widgets.Toast>(manager, "_toastCurrent");
                if (current != null)
                {
                    texts.Add(current.Text());
                }
                texts.AddRange(Field<List<string>>(manager, "_pendingMessages"));
            }
            return texts;
        }

        public virtual void Dispose()
        {
            Console.SetOut(_console);
            Assert.Empty(Player.Errors);
        }
    }
}
