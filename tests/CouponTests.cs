/*
 * Starts a coupon server as a child process with two code=value pairs, and points the game's
 * coupon address at it. It then checks that a hint coupon adds hints only once, and that a
 * progress coupon moves the level and asks for a relaunch. The server is killed and the map
 * cleared in finally, whatever the asserts do.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Telvanex.Tests
{
    public class CouponTests
    {
        [Fact]
        public void CouponsAddHintsMoveProgressAndAreUsedOnce()
        {
            string server = Path.Combine(AppContext.BaseDirectory, "../../../../stubs/CouponServer/bin/Debug/net10.0/CouponServer.dll");
            using Process process = Process.Start(new ProcessStartInfo("dotnet", "\"" + server + "\" --port 8793 GIFT10=10 LEVEL20=12") { RedirectStandardOutput = true });
            // Blocks until the server has written its first line of output, so the game's first
            // request comes after that point.
            process.StandardOutput.ReadLine();
            // Sends requests for the coupon service's address to the local server. Tests run one
            // at a time under Play's assembly attribute, so the map is seen only by this test
            // until it is cleared.
            Environment.SetEnvironmentVariable("A7_URL_MAP", "https://coupon-credit.example/=http://127.0.0.1:8793/");
            try
            {
                using Play play = new Play().Start();
                play.Run(StartTests.Tutorial);
                string hints = play.Run("deeplink a7android-hints://cc=GIFT10", "show");
                Assert.Contains("dialog: Success: Your gift coupon has been redeemed for 10 free hints!", hints);
                // The 3 hints held after the tutorial plus this coupon's 10 make 13.
                Assert.Contains("Current Hint Count: +13", hints);
                play.Run("answer yes");
                Assert.Contains("dialog: Error: This gift coupon has already been redeemed.", play.Run("deeplink a7android-hints://cc=GIFT10", "show"));
                play.Run("answer yes");
                Assert.Contains("Please re-launch the app.", play.Run("deeplink a7android-progress://cc=LEVEL20", "show"));
                play.Run("answer yes");
                Assert.True(UnityEngine.Application.quitRequested);
                // A fresh Start on the same saved prefs shows the level the progress coupon moved
                // the player to.
                Assert.Contains("Game Level Title: Mexican Café #2", play.Start().Run("show"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("A7_URL_MAP", null);
                process.Kill();
            }
        }
    }
}
