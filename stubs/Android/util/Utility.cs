// Stand-in for the app's Java helper class (com.example.detective.util.Utility): the game makes
// it at the start and calls none of its methods on a path that runs.

namespace Android.util
{
	public static class Utility
	{
	}
}
