using System.Collections.Generic;
using System.Linq;

namespace Pelsara.Mirage.Client
{
    /// <summary>
    /// Typed lookups on the shared registry: they see every model that is a T.
    /// </summary>
    public abstract class ClientModel<T> : ClientModel where T : ClientModel
    {
        public ClientModel(string id)
            : base(id)
        {
        }

        /// <summary>
        /// Null when no model has the id or the model is not a T.
        /// </summary>
        public static new T FromId(string id)
        {
            return ClientModel.FromId(id) as T;
        }

        /// <summary>
        /// True only when the id names a T.
        /// </summary>
        public static bool TryGetFromId(string id, out T result)
        {
            result = FromId(id);
            return result != null;
        }

        public static new List<T> GetAll()
        {
            return ClientModel.GetAll().OfType<T>().ToList();
        }
    }
}
