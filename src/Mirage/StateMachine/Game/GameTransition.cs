/*
 * Common base for the game's transitions; adds no members to Transition.
 */
namespace Pelsara.Mirage.StateMachine.Game
{
    public class GameTransition : Transition
    {

    }
}
