/*
 * Builds two command queues of seven log commands each at startup and hands both to one command
 * service. Each frame it reads the keyboard. Space toggles a flag. The right arrow asks the
 * service to execute and the left arrow asks it to revert. Each call passes the current flag and a
 * callback that logs once the service reports it has finished.
 */
using UnityEngine;
using Pelsara.Framework.Commands;

public class CommandTester : MonoBehaviour
{

    /// <summary>
    /// Starts false and changes only when Space is pressed; the service receives whatever value it
    /// holds at the moment an arrow key is pressed.
    /// </summary>
    private bool autoMovenNext = false;
    private ICommandService commandService;

    private void Start() {

        commandService = new CommandController();

        var commandQueue = new CommandQueue();
        commandQueue.AddCommand(new LogCommand("Log 1"));
        commandQueue.AddCommand(new LogCommand("Log 2"));
        commandQueue.AddCommand(new LogCommand("Log 3"));
        commandQueue.AddCommand(new LogCommand("Log 4"));
        commandQueue.AddCommand(new LogCommand("Log 5"));
        commandQueue.AddCommand(new LogCommand("Log 6"));
        commandQueue.AddCommand(new LogCommand("Log 7"));

        var commandQueue2 = new CommandQueue();
        commandQueue2.AddCommand(new LogCommand("Log 11"));
        commandQueue2.AddCommand(new LogCommand("Log 22"));
        commandQueue2.AddCommand(new LogCommand("Log 33"));
        commandQueue2.AddCommand(new LogCommand("Log 44"));
        commandQueue2.AddCommand(new LogCommand("Log 55"));
        commandQueue2.AddCommand(new LogCommand("Log 66"));
        commandQueue2.AddCommand(new LogCommand("Log 77"));

        // Update uses commandService, so Start must have run first; the queues are added first,
        // then second.
        commandService.AddCommand(commandQueue);
        commandService.AddCommand(commandQueue2);

    }

    private void Update() {

        if(Input.GetKeyDown(KeyCode.Space)){
            autoMovenNext = !autoMovenNext;
        }

        if(Input.GetKeyDown(KeyCode.RightArrow)){
            commandService.Execute(autoMovenNext, ExecuteCallback);
        }

        if(Input.GetKeyDown(KeyCode.LeftArrow)){
            commandService.Revert(autoMovenNext, RevertCallback);
        }

    }

    private void ExecuteCallback(){
        Debug.Log("Finished Execute");
    }

    private void RevertCallback(){
        Debug.Log("Finished Revert");
    }

}
