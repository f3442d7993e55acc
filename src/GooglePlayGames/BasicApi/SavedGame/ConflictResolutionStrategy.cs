/*
 * Three saved-game conflict options with explicit int values 0 through 2.
 */
namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum ConflictResolutionStrategy : int
	{
		UseLongestPlaytime = 0x0,
		UseOriginal = 0x1,
		UseUnmerged = 0x2
	}
}
