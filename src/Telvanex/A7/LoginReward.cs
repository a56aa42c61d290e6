/*
 * Works out a login reward's hint count and, as a side effect, updates and saves the stored streak
 * of single-hint days, so each construction changes that streak. After three single-hint days in a
 * row, the next reward is drawn at random.
 */
using UnityEngine;
using System;

namespace Telvanex.A7
{
	public class LoginReward
	{
		public int cumulativeDays;
		public int consecutiveDays;
		public int hints;
		public DateTime nextRewardDate;

		public LoginReward (int cumulativeDays, int consecutiveDays, DateTime nextRewardDate)
		{
			this.cumulativeDays = cumulativeDays;
			this.consecutiveDays = consecutiveDays;
			this.nextRewardDate = nextRewardDate;

			this.hints = 1;
			if (cumulativeDays < 4) {
				CryptoPlayerPrefs.SetInt ("loginRewardConsecutiveSingleHintDays", 0);

				if (Main.MainInstance().hintCount < 3) {
					this.hints = UnityEngine.Random.Range (0, 2) + 3;
				} else {
					this.hints = UnityEngine.Random.Range (0, 2) + 2;
				}
			} else if (consecutiveDays == 1 && Main.MainInstance().hintCount < 3) {
				CryptoPlayerPrefs.SetInt ("loginRewardConsecutiveSingleHintDays", 0);

				this.hints = 2;
			} else if (CryptoPlayerPrefs.GetInt ("loginRewardConsecutiveSingleHintDays") == 3) {
				CryptoPlayerPrefs.SetInt ("loginRewardConsecutiveSingleHintDays", 0);

				// 5%
				switch (UnityEngine.Random.Range (0, 20)) {
				case 0:
					this.hints = 4;
					break;
				case 1:
				case 2:
					this.hints = 3;
					break;
				default:
					this.hints = 2;
					break;
				}

			} else {
				CryptoPlayerPrefs.SetInt ("loginRewardConsecutiveSingleHintDays", CryptoPlayerPrefs.GetInt ("loginRewardConsecutiveSingleHintDays") + 1);
				this.hints = 1;
			}

			CryptoPlayerPrefs.Save ();
		}
	}
}
