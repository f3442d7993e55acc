/*
 * Contract that settles a saved-game conflict by choosing one metadata object.
 */
namespace GooglePlayGames.BasicApi.SavedGame
{
	public interface IConflictResolver
	{
		void ChooseMetadata (ISavedGameMetadata chosenMetadata);
	}
}
