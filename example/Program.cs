using System;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Does Unity's part: builds the scene, keeps the prefs in the working directory, loads the
    /// scene and runs the player's command loop on standard input and output.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            var player = new Player();
            PlayerPrefs.FilePath = "jigsaw-prefs.json";
            SceneBuilder.Build();
            player.LoadScene();
            player.Run(Console.In, Console.Out);
        }
    }
}
