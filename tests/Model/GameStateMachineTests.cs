/*
 * Drives GameStateMachine through its transitions by type and checks both the states it reaches
 * and the transitions it refuses. The machine starts in StartUpGameState. Each DoTransition either
 * moves to the transition's target or throws InvalidOperationException, and after a refusal the
 * current state is unchanged.
 */
using System;
using System.Collections.Generic;
using Pelsara.Mirage.StateMachine.Game;
using Xunit;

public class GameStateMachineTests
{
    [Fact]
    public void AMatchRunsFromStartUpThroughGameOverBackToTheMenu()
    {
        var machine = new GameStateMachine();
        Assert.True(machine.GetState<StartUpGameState>().IsCurrentState);

        // StartUp leads to the menu and StartGame to gameplay; the steps below also check that a
        // match can start again after both a loss and a win.
        machine.DoTransition<StartUpTransition>();
        machine.DoTransition<StartGameTransition>();
        machine.DoTransition<LoseGameTransition>();
        machine.DoTransition<ResetGameTransition>();
        machine.DoTransition<StartGameTransition>();
        machine.DoTransition<WinGameTransition>();
        machine.DoTransition<ResetGameTransition>();
        // The end screen resets again after the reward flow did.
        machine.DoTransition<ResetGameTransition>();
        machine.DoTransition<StartGameTransition>();
        // A reset made straight from gameplay is accepted and ends in the menu.
        machine.DoTransition<ResetGameTransition>();

        Assert.IsType<MenuGameState>(machine.CurrentState);
        Assert.False(machine.GetState<GameplayState>().IsCurrentState);
    }

    [Fact]
    public void TransitionsTheTableLacksAreRefused()
    {
        var machine = new GameStateMachine();
        // Before start-up, neither starting nor resetting a game is allowed.
        Assert.Throws<InvalidOperationException>(() => machine.DoTransition<StartGameTransition>());
        Assert.Throws<InvalidOperationException>(() => machine.DoTransition<ResetGameTransition>());

        machine.DoTransition<StartUpTransition>();
        Assert.Throws<InvalidOperationException>(() => machine.DoTransition<WinGameTransition>());
        Assert.Throws<InvalidOperationException>(() => machine.DoTransition<StartUpTransition>());

        machine.DoTransition<StartGameTransition>();
        Assert.Throws<InvalidOperationException>(() => machine.DoTransition<StartGameTransition>());

        // After a win a loss is refused, and the machine stays in game over.
        machine.DoTransition<WinGameTransition>();
        Assert.Throws<InvalidOperationException>(() => machine.DoTransition<LoseGameTransition>());
        Assert.IsType<GameOverGameState>(machine.CurrentState);
    }

    [Fact]
    public void ATransitionFiresExitStartEndEnterInOrder()
    {
        var machine = new GameStateMachine();
        machine.DoTransition<StartUpTransition>();
        var events = new List<string>();
        var menu = machine.GetState<MenuGameState>();
        var gameplay = machine.GetState<GameplayState>();
        var start = machine.GetTransition<StartGameTransition>();
        menu.OnExitEvent += () => events.Add("exit menu");
        start.OnStartTransitionEvent += () => events.Add("start, menu current " + menu.IsCurrentState);
        start.OnEndTransitionEvent += () => events.Add("end, gameplay current " + gameplay.IsCurrentState);
        gameplay.OnEnterEvent += () => events.Add("enter gameplay");

        machine.DoTransition<StartGameTransition>();

        // The menu is still current when the transition starts, and gameplay is not yet current
        // when it ends, so handlers on the transition see the old state.
        Assert.Equal(new[] { "exit menu", "start, menu current True", "end, gameplay current False", "enter gameplay" }, events);
        Assert.True(gameplay.IsCurrentState);
        Assert.False(menu.IsCurrentState);
    }
}
