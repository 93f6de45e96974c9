/*
 * Common base for the game's states; adds no members to State.
 */
namespace Pelsara.Mirage.StateMachine.Game
{
    public class GameState : State
    {

    }
}
