using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework.Input;
using NeonJumper;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NeonJumper.Tests
{
    /// <summary>
    /// Runs the real JumpingGame one frame at a time and presses keys through MonoGame's own
    /// keyboard state, as NOTES.md describes; reads the game's private fields by name.
    /// </summary>
    public sealed class GameDriver : IDisposable
    {
        static List<Keys> keys => (List<Keys>)typeof(Keyboard)
            .GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        public readonly JumpingGame Game;
        public bool Exited;

        public GameDriver(string config = null)
        {
            if (config == null) File.Delete("config.cfg");
            else File.WriteAllText("config.cfg", config);
            Game = new JumpingGame();
            Game.Exiting += (s, e) => Exited = true;
            // One Update a frame: a fixed time step would catch up on a slow machine.
            Game.IsFixedTimeStep = false;
            Frames(1);
            keys.Clear();
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++) Game.RunOneFrame();
        }

        public void Press(params Keys[] chord)
        {
            keys.AddRange(chord);
            Frames(1);
            foreach (Keys key in chord) keys.Remove(key);
            Frames(1);
        }

        public void Hold(Keys key, int frames)
        {
            keys.Add(key);
            Frames(frames);
            keys.Remove(key);
        }

        public T Get<T>(string name) => (T)Field(name).GetValue(Game);
        public void Set(string name, object value) => Field(name).SetValue(Game, value);
        public string State => Get<object>("GameState").ToString();

        static FieldInfo Field(string name) =>
            typeof(JumpingGame).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);

        public void Dispose()
        {
            keys.Clear();
            Game.Dispose();
        }
    }
}
