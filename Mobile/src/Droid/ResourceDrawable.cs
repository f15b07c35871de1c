/*
 * Holds the Android resource ID of the notification icon drawable.
 */
#pragma warning disable 1591

namespace Mobile.Droid
{
	public partial class Resource
	{
		public partial class Drawable
		{
			public const int notification_icon = 2130837605;
		}
	}
}
