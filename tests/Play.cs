// Plays the host's scene from commands, as a player would, and returns what the screen printed.
using System;
using System.IO;
using Telvanex.Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Telvanex.Tests
{
    public sealed class Play : IDisposable
    {
        readonly string _prefs = Path.Combine(Path.GetTempPath(), "a7test-" + Guid.NewGuid().ToString("N") + ".json");
        readonly StringWriter _out = new StringWriter();
        Shell _shell;

        /// <summary>A new player who has played the tutorial.</summary>
        public static Play AfterTutorial()
        {
            Play play = new Play().Start();
            play.Run(StartTests.Tutorial);
            return play;
        }

        /// <summary>Moves the saved progress to that many levels, as a progress coupon does, and starts again there.</summary>
        public static Play At(int levels)
        {
            Play play = AfterTutorial();
            Telvanex.A7.Main.MainInstance().CandyCreditRedeemedValue(levels, "a7android-progress");
            play.Run("answer yes");
            return play.Start();
        }

        /// <summary>After the tutorial, a day after the review was scheduled: the next level start asks for it.</summary>
        public static Play ReviewDue()
        {
            Play play = AfterTutorial();
            CryptoPlayerPrefs.SetString("reviewRopeTimeThreshold", DateTime.UtcNow.AddHours(-1).ToString());
            CryptoPlayerPrefs.Save();
            return play.Start();
        }

        /// <summary>Starts the game (again) on this play's saved prefs.</summary>
        public Play Start(string scene = "game")
        {
            TextWriter console = Console.Out;
            Console.SetOut(_out);
            try { (_shell = new Shell(_out)).Start(scene, _prefs); }
            finally { Console.SetOut(console); }
            return this;
        }

        /// <summary>Runs the commands and returns what they printed.</summary>
        public string Run(params string[] commands)
        {
            TextWriter console = Console.Out;
            int from = _out.GetStringBuilder().Length;
            Console.SetOut(_out);
            try { foreach (string c in commands) _shell.Run(c); }
            finally { Console.SetOut(console); }
            return _out.ToString().Substring(from);
        }

        public string All => _out.ToString();

        public void Dispose()
        {
            File.Delete(_prefs);
        }
    }
}
