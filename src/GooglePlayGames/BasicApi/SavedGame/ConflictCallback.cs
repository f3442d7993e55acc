/*
 * Callback given a resolver plus original and unmerged metadata, each with its data bytes.
 */
namespace GooglePlayGames.BasicApi.SavedGame
{
	public delegate void ConflictCallback (IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData, ISavedGameMetadata unmerged, byte[] unmergedData);
}
