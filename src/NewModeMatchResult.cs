/// <summary>
/// The same outcomes as MatchResult plus OutOfBounds, which moves AlreadyMatched to the value
/// three.
/// </summary>
internal enum NewModeMatchResult
{
	Correct,
	Wrong,
	OutOfBounds,
	AlreadyMatched
}
