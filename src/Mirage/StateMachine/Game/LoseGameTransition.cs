/*
 * GameTransition subtype without members; its type alone identifies the transition.
 */
namespace Pelsara.Mirage.StateMachine.Game
{
    public class LoseGameTransition : GameTransition
    {

    }
}
