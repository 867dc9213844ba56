using System;

/// <summary>
/// Extension methods for enums used as bit masks.
/// </summary>
public static class EnumExtension
{
	/// <summary>
	/// Gets if the mask shares at least one bit with the flag, for example a message's target stores
	/// with the store this build is for.
	/// </summary>
	public static bool HasFlag(this Enum mask, Enum flag)
	{
		return (Convert.ToInt64(mask) & Convert.ToInt64(flag)) != 0;
	}
}
