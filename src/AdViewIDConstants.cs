/*
 * Integer IDs for ad views, kept as compile-time constants. The values are not in declaration
 * order: HINT_TEST3 is 16, which is below HINT_TEST1 at 17.
 */
using System;

public static class AdViewIDConstants
{
	public const int Win = 2;

	public const int Hint = 3;

	public const int FreeCoin = 4;

	public const int Double = 7;

	public const int Relive = 9;

	public const int MoreTime = 10;

	public const int HINT_TEST1 = 17;

	public const int HINT_TEST2 = 18;

	public const int HINT_TEST3 = 16;

	public const int ScratchCard = 31;
}
