/*
 * An immutable record of one result subscription: the result type, the handler, a validator and a
 * ResultFunction value. The handler and validator are stored as MulticastDelegate, so one class
 * can hold delegates for any result type.
 */
using Pelsara.Mirage.Client.Results;
using System;

namespace Pelsara.Mirage.Client {
    public class ResultListener {
        private Type gameResultType;
        private MulticastDelegate resultHandler;
        private MulticastDelegate resultValidator;
        private ResultFunction resultFunction;

        public Type GameResultType                  { get { return gameResultType; } }
        public MulticastDelegate ResultHandler      { get { return resultHandler; } }
        public MulticastDelegate ResultValidator    { get { return resultValidator; } }
        public ResultFunction ResultFunction        { get { return resultFunction; } }

        /// <summary>
        /// Nothing is checked here; the delegates' parameter types are not verified against
        /// gameResultType.
        /// </summary>
        public ResultListener(Type gameResultType, MulticastDelegate resultHandler, MulticastDelegate resultValidator, ResultFunction resultFunction) {
            this.gameResultType = gameResultType;
            this.resultHandler = resultHandler;
            this.resultValidator = resultValidator;
            this.resultFunction = resultFunction;
        }
    }
}
