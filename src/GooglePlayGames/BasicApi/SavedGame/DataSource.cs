/*
 * Two saved-game read sources with explicit int values 0 and 1.
 */
namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum DataSource : int
	{
		ReadCacheOrNetwork = 0x0,
		ReadNetworkOnly = 0x1
	}
}
