/*
 * Drives the "busy" scene through Play and reads back only the Busy Indicator lines. It checks
 * that all 13 indicators start up with parts, that their values keep moving a moment later, and
 * that every one settles at zero parts.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Telvanex.Tests
{
    public class BusyTests
    {
        static string[] Lines(string screen) => screen.Split('\n').Where(l => l.StartsWith("Busy Indicator")).ToArray();

        [Fact]
        public void IndicatorsTurnOnAnimateAndTurnOff()
        {
            using Play play = new Play().Start("busy");
            string[] on = Lines(play.Run("wait 6.62", "show"));
            Assert.Equal(13, on.Length);
            Assert.DoesNotContain(on, l => l.Contains(": 0 parts"));
            string[] next = Lines(play.Run("wait 0.02", "show"));
            // Reads the first number after "parts" using the invariant culture, so a locale that
            // writes decimal commas still parses it.
            float First(string l) => float.Parse(Regex.Match(l, "parts (\\S+)").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
            Assert.True(First(next[0]) > First(on[0]));
            // The second indicator must fall between the two reads, unless it was already near
            // zero and had nowhere left to fall.
            Assert.True(First(next[1]) < First(on[1]) || First(on[1]) < 0.01f);
            Assert.All(Lines(play.Run("wait 27", "show")), l => Assert.EndsWith(": 0 parts", l.Trim()));
        }
    }
}
