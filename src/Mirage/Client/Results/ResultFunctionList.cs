/*
 * Holds the result functions registered for one GameResult type and turns a result into runnable
 * tasks. Callers can store lists for different types together through the non-generic base. The
 * generic subclass casts incoming functions and results to T, so a mismatched type throws
 * InvalidCastException. RetrieveTasks creates one ResultTask<T> per function whose validator
 * accepts the result and reports how many were validated and ignored.
 */
using System.Collections.Generic;
using Pelsara.Framework.Enums;
namespace Pelsara.Mirage.Client.Results
{
    public abstract class ResultFunctionList
    {
        public abstract void           Add(ResultFunction function);
        public abstract void        Remove(ResultFunction function);
        public abstract int            Count { get; }
        public abstract List<ResultTask> RetrieveTasks(GameResult gameResult, out int amountValidated, out int amountIgnored);
    }

    /// <summary>
    /// A collection of result functions associated with a given game result type.
    /// </summary>
    /// <typeparam name="T">Derived type of GameResult</typeparam>
    public class ResultFunctionList<T> : ResultFunctionList where T : GameResult
    {        
        public override int Count { get { return functions.Count; }}

        public override void Add(ResultFunction function)
        {
            // The cast requires a ResultFunction<T>; Remove casts the same way.
            functions.Add((ResultFunction<T>) function);
        }

        public override void Remove(ResultFunction function)
        {
            functions.Remove((ResultFunction<T>) function);
        }

        public override List<ResultTask> RetrieveTasks(GameResult gameResult, out int amountValidated, out int amountIgnored)
        {            
            return RetrieveTasks((T)gameResult, out amountValidated, out amountIgnored);
        }

        /// <summary>
        /// Helper method to get all tasks associated with this gameResult, pruning any ResultFunctions that
        /// were not validated.
        /// </summary>
        /// <param name="gameResult"></param>
        /// <returns></returns>
        private List<ResultTask> RetrieveTasks(T gameResult, out int amountValidated, out int amountIgnored)
        {
            List<ResultTask> tasks = new List<ResultTask>();

            // Every function starts out counted as validated and each rejection moves one count to
            // ignored, so the two always sum to Count. Example: three functions with one rejecting
            // give 2 validated, 1 ignored and two tasks.
            amountValidated = this.functions.Count;
            amountIgnored = 0;

            for(int i = 0; i < functions.Count; i++)
            {
                if(functions[i].Validate(gameResult) == false)
                {
                    amountValidated--;
                    amountIgnored++;
                    continue;
                }

                // Tasks are only created here; starting them is left to the caller.
                ResultTask<T> task = new ResultTask<T>(gameResult, functions[i]);
                tasks.Add(task);
            }

            return tasks;
        }
        /// <summary>
        /// Registration order is kept, and tasks are returned in that order.
        /// </summary>
        private List<ResultFunction<T>> functions = new List<ResultFunction<T>>();
    }
}
