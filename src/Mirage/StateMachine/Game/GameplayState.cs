/*
 * GameState subtype with no members; only its type distinguishes it.
 */
namespace Pelsara.Mirage.StateMachine.Game
{
    public class GameplayState : GameState
    {

    }
}
