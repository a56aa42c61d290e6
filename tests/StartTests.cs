using Xunit;

namespace Telvanex.Tests
{
    public class StartTests
    {
        [Fact]
        public void NewPlayerIsWelcomedAndTaughtTheFirstWord()
        {
            using Play play = new Play().Start();
            Assert.Contains("JP Message Text TOP: Welcome to / Letter Soup!", play.Run("show"));
            play.Run("click \"JP Message\"", "wait 4", "click \"JP Message\"", "wait 3");
            Assert.Contains("Draw a line from I to N", play.Run("show"));
            play.Run("drag \"Noodle Canvas\" I N", "wait 2");
            string screen = play.Run("show");
            Assert.Contains("Letter: I", screen);
            Assert.Contains("spell the other word and 'WIN'", screen);
        }
    }
}
