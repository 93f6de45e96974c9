using System;

namespace Pelsara.Mirage.StateMachine.Game
{
    /// <summary>
    /// The game's flow: start-up, menu, a match and its end, and back to the menu.
    /// </summary>
    public class GameStateMachine : StateMachine<GameState, GameTransition>
    {
        protected override Type InitialState
        {
            get { return typeof(StartUpGameState); }
        }

        public GameStateMachine()
        {
            CreateTransition<StartUpGameState, StartUpTransition, MenuGameState>();
            CreateTransition<MenuGameState, StartGameTransition, GameplayState>();
            CreateTransition<GameplayState, WinGameTransition, GameOverGameState>();
            CreateTransition<GameplayState, LoseGameTransition, GameOverGameState>();
            CreateTransition<GameplayState, ResetGameTransition, MenuGameState>();
            CreateTransition<GameOverGameState, ResetGameTransition, MenuGameState>();
            // The match's end screen and the reward flow both reset after one reward; the second
            // finds the menu already current.
            CreateTransition<MenuGameState, ResetGameTransition, MenuGameState>();
        }
    }
}
