/// <summary>
/// Internal outcomes of a match attempt: correct, wrong, or already matched.
/// </summary>
internal enum MatchResult
{
	Correct,
	Wrong,
	AlreadyMatched
}
