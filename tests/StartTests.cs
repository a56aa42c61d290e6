/*
 * Follows a new player from the first welcome message through the tutorial, then checks where
 * later starts land. Those cases are the fourth level after the tutorial, a replay of a solved
 * level, a save whose country key is missing, and the quit prompt on Home. Tutorial is the shared
 * command list that Play.AfterTutorial and other tests run to reach that fourth level.
 */
using Xunit;

namespace Telvanex.Tests
{
    public class StartTests
    {
        /// <summary>The first-run tutorial through its three levels, as a new player plays it.</summary>
        public static readonly string[] Tutorial =
        {
            "click \"JP Message\"", "wait 4", "click \"JP Message\"", "wait 3",
            "drag \"Noodle Canvas\" I N", "wait 2", "drag \"Noodle Canvas\" W I N", "wait 8",
            "click \"Stir Button\"", "wait 3", "drag \"Noodle Canvas\" U P", "wait 2", "drag \"Noodle Canvas\" C U P", "wait 8",
            "click \"Hint Button\"", "wait 3", "drag \"Noodle Canvas\" A T", "wait 3", "click \"JP Message\"", "wait 2",
            "drag \"Noodle Canvas\" C A T", "wait 2", "drag \"Noodle Canvas\" A C T", "wait 8",
        };

        [Fact]
        public void NewPlayerIsWelcomedAndTaughtTheFirstWord()
        {
            using Play play = new Play().Start();
            // A fresh Play starts on empty prefs, so the welcome message shows first.
            Assert.Contains("JP Message Text TOP: Welcome to / Letter Soup!", play.Run("show"));
            // Two presses on the message, with waits between them, reach the first drag
            // instruction.
            play.Run("click \"JP Message\"", "wait 4", "click \"JP Message\"", "wait 3");
            Assert.Contains("Draw a line from I to N", play.Run("show"));
            play.Run("drag \"Noodle Canvas\" I N", "wait 2");
            string screen = play.Run("show");
            Assert.Contains("Letter: I", screen);
            Assert.Contains("spell the other word and 'WIN'", screen);
            play.Run("drag \"Noodle Canvas\" W I N", "wait 2");
            screen = play.Run("show");
            Assert.Contains("Superlative: a7_superlative", screen);
            Assert.Contains("Title Name: Dishwasher", screen);
            Assert.Contains("Experience Points: 1pt", screen);
        }

        [Fact]
        public void TutorialLevelsLeadToTheFourthLevelWithPoints()
        {
            using Play play = Play.AfterTutorial();
            // The bowl sprite is checked to draw at sorting order 0 once the tutorial is done.
            Assert.Equal(0, UnityEngine.GameObject.Find("Soup Bowl").GetComponent<UnityEngine.SpriteRenderer>().sortingOrder);
            string screen = play.Run("show");
            Assert.Contains("Game Level Title: American Café #4", screen);
            Assert.Contains("popup: -", screen);
            // Escape leaves the level for Home, and the host loop must record no errors on the
            // way.
            play.Run("key escape", "wait 1");
            Assert.Empty(UnityEngine.HostLoop.Errors);
            screen = play.Run("show");
            Assert.Contains("scene: Home", screen);
            // The three tutorial levels give 3 experience points, one each, and the title stays
            // Dishwasher.
            Assert.Contains("Home Experience: 3", screen);
            Assert.Contains("Home Position: Dishwasher", screen);
            Assert.Contains("Pack Title: American Café", play.Run("click \"Home Play Button\"", "show"));
        }

        [Fact]
        public void LevelListReplaysASolvedLevelWithoutPointsAndRefusesLockedOnes()
        {
            using Play play = Play.AfterTutorial();
            // Italian Café is still locked, so choosing it stays on Pack Select.
            play.Run("key escape", "wait 1", "click \"Home Play Button\"", "click \"Italian Café\"");
            Assert.Contains("scene: Pack Select", play.Run("show"));
            // Level 5 of American Café is listed but not solved, while level 2 is solved and can
            // be replayed.
            play.Run("click \"American Café\"", "click \"Level 5\"");
            Assert.Contains("Level Solved: Not Solved", play.Run("show"));
            play.Run("click \"Level 2\"", "drag \"Noodle Canvas\" U P", "wait 2", "drag \"Noodle Canvas\" C U P", "wait 1");
            string board = play.Run("show");
            Assert.Contains("Game Level Title: American Café #2", board);
            Assert.Contains("Superlative: a7_superlative", board);
            // Replaying a solved level shows the superlative but awards no experience points, and
            // then moves on to level 3.
            Assert.DoesNotContain("Experience Points", board);
            Assert.Contains("Game Level Title: American Café #3", play.Run("wait 6", "show"));
        }

        [Fact]
        public void PlayerFromAnEarlierVersionAbroadStartsWhereTheyLeftOff()
        {
            using Play play = Play.AfterTutorial();
            // Gets the stored key for levelsCountry by calling CryptoPlayerPrefs' private Hash
            // method, then deletes that key so the save looks like one without it.
            string key = (string)typeof(CryptoPlayerPrefs).GetMethod("Hash", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, new object[] { "levelsCountry" });
            UnityEngine.PlayerPrefs.DeleteKey(key);
            UnityEngine.PlayerPrefs.Save();
            string locale = System.Environment.GetEnvironmentVariable("LC_ALL");
            // With the locale set to British English, the start must still return to American Café
            // #4. The old locale is restored in finally.
            System.Environment.SetEnvironmentVariable("LC_ALL", "en_GB.UTF-8");
            try { play.Start(); }
            finally { System.Environment.SetEnvironmentVariable("LC_ALL", locale); }
            Assert.Contains("Game Level Title: American Café #4", play.Run("show"));
        }

        [Fact]
        public void BackOnHomeAsksToQuitAndYesQuits()
        {
            using Play play = Play.AfterTutorial();
            // Escape from the level goes to Home, and a second escape on Home asks whether to
            // quit.
            play.Run("key escape", "wait 1", "key escape");
            Assert.Contains("dialog: Quit?: Are you sure you want to quit the game?", play.Run("show"));
            // No closes the dialog, and escape followed by yes requests a quit.
            play.Run("answer no", "key escape", "answer yes");
            Assert.True(UnityEngine.Application.quitRequested);
        }
    }
}
