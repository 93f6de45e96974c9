/*
 * Generic state machine that creates one instance of each subtype of TState and TTransition
 * (excluding those two types) found in the assembly declaring StateMachine, then moves between
 * them through a table that subclasses fill with CreateTransition. The constructor builds the
 * instances, allocates the empty table and enters the state named by InitialState; because that
 * property is read during base construction, it must not depend on anything the subclass
 * constructor sets, and transitions can only be registered afterward.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Pelsara.Mirage.StateMachine
{
    public abstract class StateMachine<TState, TTransition>
        where TState : State, new()
        where TTransition : Transition, new()
    {
        #region Private Constants

        private const string INVALID_TRANSITION = "Cannot do transition '{0}' from current state '{1}'";

        #endregion

        #region Private Members

        /// <summary>
        /// Keyed by exact runtime type, so lookups need the concrete type; an unregistered type
        /// throws KeyNotFoundException.
        /// </summary>
        private Dictionary<Type, TState> stateObjects = new Dictionary<Type, TState>();
        private Dictionary<Type, TTransition> transitionObjects = new Dictionary<Type, TTransition>();

        /// <summary>
        /// Maps each source state to its outgoing transitions and their targets; a state with no
        /// registered transitions has no entry.
        /// </summary>
        private Dictionary<TState, Dictionary<TTransition, TState>> transitions;
        private TState currentState;
        private TState previousState;

        #endregion

        #region Protected Properties

        protected abstract Type InitialState { get; }

        #endregion

        #region Public Properties

        public TState CurrentState { get { return currentState; } }

        #endregion

        #region Constructors

        public StateMachine()
        {
            CreateStates();
            CreateTransitions();

            transitions = new Dictionary<TState, Dictionary<TTransition, TState>>();

            SetInitialState();
        }

        #endregion

        #region Private Methods

        private void CreateStates()
        {
            // Automatically create all states.
            Type[] allTypes = Assembly.GetAssembly(typeof(StateMachine<TState, TTransition>)).GetTypes();

            for (int i = 0; i < allTypes.Length; i++)
            {
                if (typeof(TState).IsAssignableFrom(allTypes[i]))
                {
                    if (typeof(TState) != allTypes[i])
                    {
                        // Each subtype needs a public parameterless constructor, since
                        // CreateInstance is called without arguments.
                        TState newState = Activator.CreateInstance(allTypes[i]) as TState;
                        stateObjects.Add(allTypes[i], newState);
                    }
                }
            }
        }

        private void CreateTransitions()
        {
            // Automatically create all transitions.
            Type[] allTypes = Assembly.GetAssembly(typeof(StateMachine<TState, TTransition>)).GetTypes();

            for (int i = 0; i < allTypes.Length; i++)
            {
                if (typeof(TTransition).IsAssignableFrom(allTypes[i]))
                {
                    if (typeof(TTransition) != allTypes[i])
                    {
                        TTransition newTransition = Activator.CreateInstance(allTypes[i]) as TTransition;
                        transitionObjects.Add(allTypes[i], newTransition);
                    }
                }
            }
        }

        /// <summary>
        /// Exits the current state, clears its IsCurrentState, then re-enters the initial state.
        /// </summary>
        public void Reset()
        {
            currentState.Exit();
            currentState.IsCurrentState = false;
            SetInitialState();
        }

        private void SetInitialState()
        {
            // InitialState must name a type present in stateObjects, or the lookup throws
            // KeyNotFoundException.
            TState initialState = GetState<TState>(InitialState);

            previousState = initialState;

            currentState = initialState;
            // Enter runs before IsCurrentState is set, so enter handlers still see false for this
            // state.
            currentState.Enter();
            currentState.IsCurrentState = true;
        }

        public T GetState<T>() where T : TState
        {
            return GetState<T>(typeof(T));
        }

        private T GetState<T>(Type stateType) where T : TState
        {
            // The as cast yields null when the stored state is not a T.
            return stateObjects[stateType] as T;
        }

        public T GetTransition<T>() where T : TTransition
        {
            return transitionObjects[typeof(T)] as T;
        }

        protected void CreateTransition<T, U, V>()
            where T : TState
            where U : TTransition
            where V : TState
        {
            T fromState = GetState<T>();
            U transition = GetTransition<U>();
            V toState = GetState<V>();

            if (!transitions.ContainsKey(fromState))
            {
                transitions.Add(fromState, new Dictionary<TTransition, TState>());
            }

            // Registering the same transition twice from one state throws ArgumentException; one
            // transition type may lead elsewhere from other states.
            transitions[fromState].Add(transition, toState);
        }

        #endregion

        #region Public Methods

        public virtual void DoTransition<T>() where T : TTransition
        {
            T transition = GetTransition<T>();

            // If the current state has no outgoing transitions registered, this indexer throws
            // KeyNotFoundException instead of the InvalidOperationException below.
            Dictionary<TTransition, TState> possibleStates = transitions[currentState];

            if (!possibleStates.ContainsKey(transition))
            {
                throw new InvalidOperationException(string.Format(INVALID_TRANSITION, typeof(T), currentState));
            }

            // Order: exit old state, start event, switch currentState, end event, enter new state;
            // flags update last, so during all these callbacks the old state still reports
            // IsCurrentState true and the new one false.
            currentState.Exit();
            previousState = currentState;

            transition.FireInOldState();
            currentState = possibleStates[transition];
            transition.FireInNewState();

            currentState.Enter();

            previousState.IsCurrentState = false;
            currentState.IsCurrentState = true;
        }

        #endregion
    }
}
