/*
 * Saved-game request outcomes: success is 1 and each error is a negative code.
 */
namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum SavedGameRequestStatus : int
	{
		Success = 1,
		TimeoutError = -1,
		InternalError = -2,
		AuthenticationError = -3,
		BadInputError = -4
	}
}
