/*
 * A multiplayer player that adds nothing to its profile base; its internal constructor forwards
 * all three values.
 */
namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Player : PlayGamesUserProfile
    {
        internal Player(string displayName, string playerId, string avatarUrl) :
            base(displayName, playerId, avatarUrl)
        {
        }
    }
}
