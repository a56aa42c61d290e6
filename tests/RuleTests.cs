/*
 * Checks the conditions the jobs rest on: tips after repeated wrong drags or taps, the free hint
 * only from pack three, a completed purchase's hints, the review prompt's low-star and declined
 * paths, which coupons move progress, and British spellings. Purchases and coupons are driven by
 * calling the game's objects directly, and the screen is read afterwards.
 */
using Telvanex.A7;
using Xunit;

namespace Telvanex.Tests
{
    /// <summary>The rules the jobs rest on: when messages, prompts and rewards come, and when they do not.</summary>
    public class RuleTests
    {
        [Fact]
        public void WrongWordsAndTapsBringTheirTips()
        {
            using Play play = Play.AfterTutorial();
            // Two wrong drags of O T bring no popup yet.
            Assert.Contains("popup: -", play.Run("drag \"Noodle Canvas\" O T", "drag \"Noodle Canvas\" O T", "show"));
            // Three taps on a single letter bring the tip to drag from letter to letter.
            string tip = play.Run("tap \"Noodle Canvas\" P", "tap \"Noodle Canvas\" P", "tap \"Noodle Canvas\" P", "show");
            Assert.Contains("JP Message Text TOP: Drag your finger from letter to letter to form words!", tip);
            using Play later = Play.At(11);
            // At level 11, dragging the same word that is not on the level twice brings the
            // reminder instead of a tip.
            string reminder = later.Run("wait 4", "drag \"Noodle Canvas\" T A E H", "drag \"Noodle Canvas\" T A E H", "show");
            Assert.Contains("JP Message Text TOP: Remember, although levels include only real words, not all possible words are included on each level!", reminder);
        }

        [Fact]
        public void FreeHintIsNotOfferedBeforePackThree()
        {
            using Play play = Play.AfterTutorial();
            Assert.DoesNotContain("Free Hint Button", play.Run("wait 4", "show"));
        }

        [Fact]
        public void APaidPurchaseAddsItsHints()
        {
            using Play play = Play.AfterTutorial();
            // Completes the purchase of the second product as if it were paid. After a second of
            // play the hint sound plays and the count rises from 3 to 48.
            AndroidInAppPurchaseManager.Client.CompletePurchaseForTest(Main.IAP2);
            string bought = play.Run("wait 1", "show");
            Assert.Contains("[sound] a7_sndHint", bought);
            Assert.Contains("Current Hint Count: +48", bought);
        }

        [Fact]
        public void ReviewLowStarsOfferMailAndADeclinedRatingWaitsADay()
        {
            using Play low = Play.ReviewDue();
            // Two stars thank the player for feedback, and yes opens a support mail instead of the
            // store listing.
            Assert.Contains("dialog: Thank you: Thanks for your feedback.", low.Run("click \"Star 2\"", "show"));
            Assert.Contains("[url] mailto:support@wordgame.example?subject=Feedback%20for%20Letter%20Soup", low.Run("answer yes"));
            using Play declined = Play.ReviewDue();
            // Four stars, then no to rating: the next start shows no review popup.
            declined.Run("click \"Star 4\"", "answer no");
            Assert.Contains("popup: -", declined.Start().Run("show"));
        }

        [Fact]
        public void ProgressCouponsOnlyMoveForwardAndUnknownCouponsFail()
        {
            using Play play = Play.AfterTutorial();
            // A progress coupon for 2 levels, fewer than the 3 already played, changes nothing: no
            // dialog appears and the level stays at #4.
            Main.MainInstance().CandyCreditRedeemedValue(2, "a7android-progress");
            string same = play.Run("show");
            Assert.DoesNotContain("dialog:", same);
            Assert.Contains("Game Level Title: American Café #4", same);
            // A coupon of an unknown kind fails with the redeem error.
            Main.MainInstance().CandyCreditRedeemedValue(5, "a7android-unknown");
            Assert.Contains("dialog: Error: There was an error redeeming this gift coupon.", play.Run("show"));
        }

        [Fact]
        public void BritishLevelsSpellTheBritishWay()
        {
            using Play play = Play.AfterTutorial();
            // Switches to British English, moves to level 19 and restarts. The player lands on
            // Chinese Café #2, where ODOUR is accepted as a solution.
            play.Run("click \"Menu Button\"", "click \"Menu Settings Button\"", "toggle \"Settings English GB Toggle\" on", "answer yes");
            Main.MainInstance().CandyCreditRedeemedValue(19, "a7android-progress");
            play.Run("answer yes");
            string odour = play.Start().Run("wait 4", "show", "drag \"Noodle Canvas\" O D O U R");
            Assert.Contains("Game Level Title: Chinese Café #2", odour);
            Assert.Contains("[sound] a7_sndSolution", odour);
        }
    }
}
