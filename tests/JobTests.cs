/*
 * Plays the jobs a player meets beyond a single level: the store, free-hint videos, dictionary
 * lookups, notifications on pause, definitions of solved words, the review prompt, the daily gift,
 * coupon network errors and restoring a saved level. Each test starts from one of Play's starting
 * points and reads the printed screen after clicks, drags, waits and answers. After the tutorial a
 * player holds 3 hints, which is the base most hint counts below are checked against.
 */
using System.Linq;
using Xunit;

namespace Telvanex.Tests
{
    /// <summary>Jobs a player reaches after the tutorial, each through the host's scene.</summary>
    public class JobTests
    {
        [Fact]
        public void StoreShowsPricesAndAnUnpaidPurchaseGrantsNothing()
        {
            using Play play = Play.AfterTutorial();
            // Only the store panel is printed, so the asserts see its product texts and not the
            // whole scene.
            string store = play.Run("click \"Store Button\"", "show \"Store Panel\"");
            Assert.Contains("Store Product 1 Button Text: $0.99", store);
            Assert.Contains("Store Product 5 Button Text: $19.99", store);
            // With no payment made, the purchase is logged as not paid and the count stays at the
            // tutorial's 3 hints.
            string after = play.Run("click \"Store Product 1 Button\"", "show");
            Assert.Contains("[store] purchase com.telvanex.apollo7.iap1: not paid", after);
            Assert.Contains("Current Hint Count: +3", after);
        }

        [Fact]
        public void FreeHintButtonPlaysAVideoThatAddsAHint()
        {
            using Play play = Play.At(11);
            // The button is read after 4 seconds of play. RuleTests shows it is not offered at all
            // before pack three.
            Assert.Contains("Free Hint Button Text: Free Hint", play.Run("wait 4", "show"));
            string after = play.Run("click \"Free Hint Button\"", "show");
            Assert.Contains("[ad] rewarded video shown", after);
            Assert.Contains("Current Hint Count: +10", after);
        }

        [Fact]
        public void DictionaryLooksUpKnownUnknownAndEmptyWords()
        {
            using Play play = Play.AfterTutorial();
            // Opening the dictionary from the menu and looking up a known word moves to the
            // Dictionary scene, without the missing-definition page.
            string found = play.Run("click \"Menu Button\"", "click \"Menu Dictionary Button\"", "type \"Dictionary Lookup Input\" cat", "click \"Dictionary Lookup Button\"", "show");
            Assert.Contains("scene: Dictionary", found);
            Assert.Contains("Dictionary Word: cat", found);
            Assert.DoesNotContain("Dictionary Missing Definition", found);
            // An unknown word still opens the Dictionary scene, this time with the
            // missing-definition page.
            string missing = play.Run("click \"Dictionary Close Button\"", "click \"Menu Button\"", "click \"Menu Dictionary Button\"", "type \"Dictionary Lookup Input\" zzz", "click \"Dictionary Lookup Button\"", "show");
            Assert.Contains("Dictionary Word: zzz", missing);
            Assert.Contains("Dictionary Missing Definition", missing);
            // A blank lookup, a single space, leaves the player in the Game scene with no popup.
            string empty = play.Run("click \"Dictionary Close Button\"", "click \"Menu Button\"", "click \"Menu Dictionary Button\"", "type \"Dictionary Lookup Input\" \" \"", "click \"Dictionary Lookup Button\"", "show");
            Assert.Contains("scene: Game", empty);
            Assert.Contains("popup: -", empty);
        }

        [Fact]
        public void PauseSchedulesNotificationsAndResumeCancelsThem()
        {
            using Play play = Play.AfterTutorial();
            // Pausing schedules the notifications, and the claim text names the 2 free hints
            // counted after resuming.
            string paused = play.Run("pause");
            Assert.Contains("[notification] scheduled #1", paused);
            Assert.Contains("Open now to claim 2 free hints!", paused);
            // The deep notification's day comes: the player returns after it.
            CryptoPlayerPrefs.SetString("deepNotificationDate", System.DateTime.UtcNow.AddMinutes(-1).ToString());
            // Resuming cancels both scheduled notifications. Because the deep notification's date
            // has passed, it also adds its 2 hints: 3 + 2 = 5.
            string resumed = play.Run("resume", "show");
            Assert.Contains("[notification] cancelled #1", resumed);
            Assert.Contains("[notification] cancelled #2", resumed);
            Assert.Contains("Current Hint Count: +5", resumed);
        }

        [Fact]
        public void TappingASolvedWordShowsItsDefinitionOrTheNotFoundPage()
        {
            using Play play = Play.AfterTutorial();
            // T O is a found word on this level, so tapping its T on the answer grid opens its
            // definition in the Dictionary scene.
            string found = play.Run("drag \"Noodle Canvas\" T O", "wait 2", "tap \"Answer Canvas\" T", "show");
            Assert.Contains("scene: Dictionary", found);
            Assert.Contains("Dictionary Definition(Clone): In the direction of; toward.", found);
            using Play later = Play.At(6);
            string missing = later.Run("wait 4", "drag \"Noodle Canvas\" E O N", "wait 2", "tap \"Answer Canvas\" E", "show");
            Assert.Contains("Dictionary Word: eon", missing);
            Assert.Contains("Dictionary Missing Definition", missing);
        }

        [Fact]
        public void ReviewPromptAnswersByStars()
        {
            using Play play = Play.ReviewDue();
            // ReviewDue sets the review time an hour in the past, so this start opens the review
            // popup at once.
            Assert.Contains("popup: JP Review", play.Run("show"));
            // Five stars thank the player, and yes opens the store listing. The next start then
            // shows no popup.
            Assert.Contains("dialog: Thank you: Thanks! We think you're awesome too!", play.Run("click \"Star 5\"", "show"));
            Assert.Contains("[url] market://details?id=com.telvanex.apollo7", play.Run("answer yes"));
            Assert.Contains("popup: -", play.Start().Run("show"));
        }

        [Fact]
        public void DailyGiftPopupGivesItsReward()
        {
            using Play play = Play.AfterTutorial();
            // The game grants no login rewards for now (Main.IsUserEligibleForLoginReward); this is the popup Main would show with one.
            Telvanex.A7.DailyGiftPanelPopup.instance.reward = new Telvanex.A7.LoginReward(4, 2, System.DateTime.UtcNow.AddHours(5));
            // The popup is shown directly with a hand-made reward. Opening the gift grants 1 hint
            // (3 + 1 = 4), and the time left reads the reward's 5 hours.
            Telvanex.A7.DailyGiftPanelPopup.instance.Show();
            string opened = play.Run("click \"Open Gift Button\"", "wait 3", "show");
            Assert.Contains("Daily Gift Hints Text: You got 1 hint today! / Come back in", opened);
            Assert.Contains("Daily Gift Time Left Text: 5 hours", opened);
            Assert.Contains("Current Hint Count: +4", opened);
            // A second press of the same button closes the popup.
            Assert.Contains("popup: -", play.Run("click \"Open Gift Button\"", "show"));
        }

        [Fact]
        public void CouponLinkWithoutCodeOrServerSaysNetworkError()
        {
            using Play play = Play.AfterTutorial();
            // A hint link with no cc code reports the network error.
            Assert.Contains("dialog: Error: There was an error with the network", play.Run("deeplink a7android-hints://nothing", "show"));
            play.Run("answer yes");
            // Maps the coupon address to a local port on which this test starts no server, so a
            // real code also ends in the network error. The map is cleared in finally.
            System.Environment.SetEnvironmentVariable("A7_URL_MAP", "https://coupon-credit.example/=http://127.0.0.1:9/");
            try
            {
                Assert.Contains("dialog: Error: There was an error with the network", play.Run("deeplink a7android-hints://cc=GIFT10", "show"));
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("A7_URL_MAP", null);
            }
        }

        [Fact]
        public void SavedLevelIsRestoredOnTheNextStart()
        {
            using Play play = Play.AfterTutorial();
            // Finding OPT, stirring and spending one hint all change the saved level. Start then
            // reloads the game from the same prefs, so the found letters come back along with 3 -
            // 1 = 2 hints.
            play.Run("drag \"Noodle Canvas\" O P T", "click \"Stir Button\"", "wait 2", "click \"Hint Button\"", "wait 2");
            string restored = play.Start().Run("show");
            Assert.Contains("Letter: P", restored);
            Assert.Contains("Letter: T", restored);
            Assert.Contains("Current Hint Count: +2", restored);
            // A stir of three letters moves every one, and the bowl comes back in the stirred order.
            string bowl = string.Join(" ", System.Text.RegularExpressions.Regex.Matches(restored, "SoupNoodle\\(Clone\\): (\\w)").Select(m => m.Groups[1].Value));
            Assert.NotEqual("P T O", bowl);
            // Exactly three noodles are read back, so restoring the stirred bowl neither lost nor
            // added a letter.
            Assert.Equal(3, bowl.Split(' ').Length);
        }
    }
}
