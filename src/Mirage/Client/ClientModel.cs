using System.Collections.Generic;

namespace Pelsara.Mirage.Client
{
    /// <summary>
    /// Root of the match models. Every model is kept by its id in one registry shared by all model
    /// types, so ClientModel&lt;TileObject&gt;.FromId also finds units, heroes, buildings and bases.
    /// </summary>
    public abstract class ClientModel
    {
        private static Dictionary<string, ClientModel> models = new Dictionary<string, ClientModel>();

        private string id;

        public string Id
        {
            get { return id; }
        }

        /// <summary>
        /// A model made with an id already in use takes the id over.
        /// </summary>
        public ClientModel(string id)
        {
            this.id = id;
            models[id] = this;
        }

        /// <summary>
        /// Null when no model has the id, or the id is null.
        /// </summary>
        public static ClientModel FromId(string id)
        {
            ClientModel clientModel;
            TryGetFromId(id, out clientModel);
            return clientModel;
        }

        public static bool TryGetFromId(string id, out ClientModel clientModel)
        {
            clientModel = null;
            return id != null && models.TryGetValue(id, out clientModel);
        }

        /// <summary>
        /// In the order the models were made.
        /// </summary>
        public static List<ClientModel> GetAll()
        {
            return new List<ClientModel>(models.Values);
        }

        public static void ClearAll()
        {
            models.Clear();
        }
    }
}
