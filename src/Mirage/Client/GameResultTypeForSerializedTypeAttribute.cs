using System;

namespace Pelsara.Mirage.Client
{
    /// <summary>
    /// Names the "type" a result has in the server's result lists; GameResultListConverter maps it
    /// to the class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class GameResultTypeForSerializedTypeAttribute : Attribute
    {
        private string resultType;

        public string ResultType
        {
            get { return resultType; }
        }

        public GameResultTypeForSerializedTypeAttribute(string resultType)
        {
            this.resultType = resultType;
        }
    }
}
