namespace Telvanex.A7
{
	/// <summary>
	/// Tutorial and milestone messages of JpMessage. The stored "onBoardStep" pref is cast to this:
	/// 0 means the tutorial is over, and 1 (A7_ONBOARDING_STEP_EMPTY, written by InitPrefs) means the
	/// first level waits for the tutorial to start it. Steps 4 and 6 are stored as numbers too, so
	/// STEP_n must equal n. The messages without a number have values of their own, outside 0..13.
	/// </summary>
	public enum A7_ONBOARDING_STEPS
	{
		A7_ONBOARDING_EMPTY = 0,
		A7_ONBOARDING_STEP_1 = 1,
		A7_ONBOARDING_STEP_2 = 2,
		A7_ONBOARDING_STEP_3 = 3,
		A7_ONBOARDING_STEP_4 = 4,
		A7_ONBOARDING_STEP_5 = 5,
		A7_ONBOARDING_STEP_6 = 6,
		A7_ONBOARDING_STEP_7 = 7,
		A7_ONBOARDING_STEP_8 = 8,
		A7_ONBOARDING_STEP_9 = 9,
		A7_ONBOARDING_STEP_10 = 10,
		A7_ONBOARDING_STEP_11 = 11,
		A7_ONBOARDING_STEP_12 = 12,
		A7_ONBOARDING_STEP_13 = 13,
		A7_ONBOARDING_STEP_EMPTY = 1,
		A7_ONBOARDING_UNRELATED_MESSAGE = 14,
		A7_ONBOARDING_CLEARED = 15,
		A7_ONBOARDING_TERMINAL = 16,
		A7_ONBOARDING_VOODOO = 17,
		A7_ONBOARDING_VOODOO_COMPLETE = 18
	}
}
