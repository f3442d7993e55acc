// Stand-in for the store plugin's type of the same name; nothing in the game calls a member of it.
namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class TurnBasedMatch
    {
    }
}
