// Stand-in for the store plugin's interface of the same name; nothing in the game calls a member of it.
namespace GooglePlayGames.BasicApi
{
    public interface OnStateLoadedListener
    {
    }
}
