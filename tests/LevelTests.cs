/*
 * Plays single levels, from a dragged word to the sound each result makes. It also spends the stir
 * and hints until the store opens, and finishes packs: the first leads to the next pack's intro,
 * and the last to a feedback dialog and then Home. Play.At moves saved progress to a given level
 * for the later tests.
 */
using Xunit;

namespace Telvanex.Tests
{
    /// <summary>Playing a level, a pack and the last pack, through the host's scene.</summary>
    public class LevelTests
    {
        [Fact]
        public void DraggedWordsShowOnTheRimAndLineAndAreRightWrongOrAlreadyFound()
        {
            using Play play = Play.AfterTutorial();
            // O T is not a word here, yet the rim and the line still show the drag; it plays the
            // incorrect sound and places no letter.
            string wrong = play.Run("drag \"Noodle Canvas\" O T", "show");
            Assert.Contains("rim: O T", wrong);
            Assert.Contains("line: 3 points", wrong);
            Assert.Contains("[sound] a7_sndIncorrect", wrong);
            Assert.DoesNotContain("Letter: T", wrong);
            // The same letters in word order are a solution and place T. A third drag of that
            // found word only plays the neutral sound.
            string right = play.Run("drag \"Noodle Canvas\" T O", "show");
            Assert.Contains("[sound] a7_sndSolution", right);
            Assert.Contains("Letter: T", right);
            Assert.Contains("[sound] a7_sndNeutral", play.Run("drag \"Noodle Canvas\" T O"));
        }

        [Fact]
        public void StirThenHintsUntilNoneAreLeftOpenTheStore()
        {
            using Play play = Play.AfterTutorial();
            Assert.Contains("[sound] a7_sndStir", play.Run("click \"Stir Button\"", "wait 2"));
            // Three hints use up the 3 held after the tutorial, so the fourth press, with none
            // left, opens the store instead.
            string hinted = play.Run("click \"Hint Button\"", "wait 2", "click \"Hint Button\"", "wait 2", "click \"Hint Button\"", "wait 2", "show");
            Assert.Contains("Letter: O", hinted);
            Assert.Contains("popup: -", hinted);
            Assert.Contains("popup: Store Panel", play.Run("click \"Hint Button\"", "show"));
        }

        [Fact]
        public void StarWordEarnsAHint()
        {
            using Play play = Play.At(9);
            // The message is dismissed before dragging. CAFE then plays the keyword sound and
            // earns a hint, bringing the count to 7.
            play.Run("wait 2", "click \"JP Message\"", "wait 2");
            string found = play.Run("drag \"Noodle Canvas\" C A F E", "show");
            Assert.Contains("[sound] a7_sndKeyword", found);
            Assert.Contains("Current Hint Count: +7", found);
        }

        [Fact]
        public void FinishingAPackShowsItCompleteThenTheNextPacksIntro()
        {
            using Play play = Play.At(7);
            play.Run("wait 3", "click \"JP Message\"", "wait 2");
            // These four words finish the level and, with it, the American Café pack.
            play.Run("drag \"Noodle Canvas\" D O", "drag \"Noodle Canvas\" G O", "drag \"Noodle Canvas\" D O G", "drag \"Noodle Canvas\" G O D", "wait 4");
            Assert.Contains("Completed Title: American Café", play.Run("show"));
            // Continue leads from the completed pack to the next pack's intro, and that intro's
            // own Continue opens the pack's first level.
            string intro = play.Run("click \"PackComplete Continue Button\"", "show");
            Assert.Contains("Language Welcome: Benvenuto", intro);
            Assert.Contains("Intro Cafe Title: Italian Café", intro);
            string next = play.Run("click \"PackIntro Continue Button\"", "wait 3", "show");
            Assert.Contains("Game Level Title: Italian Café #1", next);
            Assert.Contains("Current Hint Count: +6", next);
        }

        [Fact]
        public void FinishingTheLastPackAsksForFeedbackAndGoesHome()
        {
            using Play play = Play.At(24);
            play.Run("wait 6");
            // These eight words finish the level reached by At(24), which ends the last pack.
            foreach (string word in new[] { "H E M", "H O E", "H O M E", "H O S E", "M E S H", "S H O E", "S O M E", "H O M E S" })
            {
                play.Run("drag \"Noodle Canvas\" " + word);
            }
            string done = play.Run("wait 4", "click \"PackComplete Continue Button\"", "show");
            Assert.Contains("dialog: Congratulations: Wow! You have beaten the entire game", done);
            // Yes on the congratulations dialog opens a feedback mail and returns the player to
            // Home.
            string answered = play.Run("answer yes", "show");
            Assert.Contains("[url] mailto:support@studio.example?subject=Feedback%20from%20a%20Letter%20Soup", answered);
            Assert.Contains("scene: Home", answered);
        }
    }
}
