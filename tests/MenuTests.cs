/*
 * Walks the menu entries, the instruction cards, the settings switches, the dialect change and the
 * on-screen back button. After each step it reads the scene, the popup or the settings texts. Each
 * test starts after the tutorial, and each step first closes the screen the previous one opened,
 * using that screen's own close button.
 */
using Xunit;

namespace Telvanex.Tests
{
    /// <summary>The menu, settings, instructions and the on-screen back button, through the host's scene.</summary>
    public class MenuTests
    {
        [Fact]
        public void MenuEntriesOpenTheirScreens()
        {
            using Play play = Play.AfterTutorial();
            // Settings opens as a popup over the level.
            Assert.Contains("popup: Settings Panel", play.Run("click \"Menu Button\"", "click \"Menu Settings Button\"", "show"));
            // Closing settings and opening the store entry shows the store popup.
            Assert.Contains("popup: Store Panel", play.Run("click \"Settings Close Button\"", "click \"Menu Button\"", "click \"Menu Store Button\"", "show"));
            // Closing the store and then the menu leaves no popup at all.
            Assert.Contains("popup: -", play.Run("click \"Store Close Button\"", "click \"Menu Button\"", "click \"Menu Close Button\"", "show"));
            // Instructions and Home are scenes, not popups, so these asserts read the scene line.
            Assert.Contains("scene: Instructions", play.Run("click \"Menu Button\"", "click \"Menu Instructions Button\"", "show"));
            Assert.Contains("scene: Home", play.Run("click \"Instructions Close Button\"", "click \"Menu Button\"", "click \"Menu Home Button\"", "show"));
        }

        [Fact]
        public void InstructionsPageOneCardAtATimeAndClose()
        {
            using Play play = Play.AfterTutorial();
            // Escape goes from the level to Home, where the instructions open on their first card
            // only.
            string first = play.Run("key escape", "wait 1", "click \"Home Instructions Button\"", "show");
            Assert.Contains("Instructions Welcome Text", first);
            Assert.DoesNotContain("Instructions Swipe Text", first);
            // Dragging the scroll view from the second card's text toward the first card's text
            // shows the second card and hides the first.
            string second = play.Run("drag \"Instructions Scroll View\" \"Swipe across the letters in the bowl to spell words.\" \"Welcome to the soup kitchen!\"", "show");
            Assert.Contains("Instructions Swipe Text", second);
            Assert.DoesNotContain("Instructions Welcome Text", second);
            Assert.Contains("scene: Home", play.Run("click \"Instructions Close Button\"", "show"));
        }

        [Fact]
        public void SwitchesStayOffAfterARestart()
        {
            using Play play = Play.AfterTutorial();
            // Both switches are turned off, and then the game is started again on the same saved
            // prefs.
            play.Run("click \"Menu Button\"", "click \"Menu Settings Button\"", "click \"Sound Effects Switch\"", "click \"Music Switch\"");
            play.Start();
            string settings = play.Run("click \"Menu Button\"", "click \"Menu Settings Button\"", "show \"Settings Panel\"");
            Assert.Contains("Sound Effects Switch Text: OFF", settings);
            Assert.Contains("Music Switch Text: OFF", settings);
            // Voice was not touched, so it stays on; only the two switches that were pressed are
            // saved as off.
            Assert.Contains("Voice Switch Text: ON", settings);
            // With sound effects off, finding a word prints no sound line at all.
            string quiet = play.Run("click \"Settings Close Button\"", "drag \"Noodle Canvas\" T O", "show");
            Assert.Contains("Letter: T", quiet);
            Assert.DoesNotContain("[sound]", quiet);
        }

        [Fact]
        public void DialectChangeAsksFirstAndYesStartsOverAtHome()
        {
            using Play play = Play.AfterTutorial();
            // TO is found before the change, so the test can check later that the change dropped
            // this progress.
            play.Run("drag \"Noodle Canvas\" T O", "click \"Menu Button\"", "click \"Menu Settings Button\"", "toggle \"Settings English GB Toggle\" on");
            Assert.Contains("dialog: Confirm: Are you sure you want to change your game to British English?", play.Run("show"));
            // No keeps US English selected and GB unselected.
            string kept = play.Run("answer no", "show \"Settings Panel\"");
            Assert.Contains("Settings English US Toggle: on", kept);
            Assert.Contains("Settings English GB Toggle: off", kept);
            // Yes goes to Home. Replaying American Café #4 then shows no found T, so the level's
            // progress was not kept.
            Assert.Contains("scene: Home", play.Run("toggle \"Settings English GB Toggle\" on", "answer yes", "show"));
            string level = play.Run("click \"Home Play Button\"", "click \"American Café\"", "click \"Level 4\"", "show");
            Assert.Contains("Game Level Title: American Café #4", level);
            Assert.DoesNotContain("Letter: T", level);
        }

        [Fact]
        public void FeedbackOpensAMailToSupport()
        {
            using Play play = Play.AfterTutorial();
            string mail = play.Run("click \"Menu Button\"", "click \"Menu Settings Button\"", "click \"Settings Feedback Button\"");
            // The mail's subject carries the game's name and version.
            Assert.Contains("[url] mailto:support@gamestudio.example?subject=Feedback%20for%20Letter%20Soup%20v1.0", mail);
        }

        [Fact]
        public void BackButtonReturnsToThePreviousScreen()
        {
            using Play play = Play.AfterTutorial();
            // Inside a level the back button cannot be pressed.
            Assert.Contains("cannot press Back Button", play.Run("click \"Back Button\""));
            // From Home, opening a pack leaves two screens to go back through: first Pack Select,
            // then Home, where the button again cannot be pressed.
            play.Run("key escape", "click \"Home Play Button\"", "click \"American Café\"");
            Assert.Contains("scene: Pack Select", play.Run("click \"Back Button\"", "show"));
            Assert.Contains("scene: Home", play.Run("click \"Back Button\"", "show"));
            Assert.Contains("cannot press Back Button", play.Run("click \"Back Button\""));
        }
    }
}
