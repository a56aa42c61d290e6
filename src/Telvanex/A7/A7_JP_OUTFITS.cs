namespace Telvanex.A7
{
	/// <summary>
	/// JP's picture on a JpMessage; NONE shows the message without him.
	/// </summary>
	public enum A7_JP_OUTFITS
	{
		A7_JP_OUTFIT_NONE,
		A7_JP_OUTFIT_CHEF,
		A7_JP_OUTFIT_COVER,
		A7_JP_OUTFIT_GIFT,
		A7_JP_OUTFIT_WORLD
	}
}
