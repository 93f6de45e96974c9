/*
 * Base for MonoBehaviour tasks that react to game results about one tile object. Create,
 * Initialize and Reset each forward to a virtual hook that subclasses override. Initialize stores
 * the object before calling OnInitialize, so overrides can already read tileObject there.
 */
using UnityEngine;
using Pelsara.Mirage.Client.Board;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client.Results;

namespace Pelsara.Mirage.Client.Tasks
{
	public class TileObjectResultTask : MonoBehaviour
	{
		protected TileObject tileObject { get; private set; }
		
        private ServiceReference<IGameService> gameService;

		protected virtual void OnCreate()
		{}

        public void Create()
        {
            OnCreate();
        }

		protected virtual void OnInitialize()
		{
		}

        public void Initialize(TileObject tileObject)
        {
            this.tileObject = tileObject;

            OnInitialize();
        }

        public virtual void OnReset()
        {
        }

        public void Reset()
        {
            OnReset();
        }

		/// <summary>
		/// Matches a result to this task by comparing the result's tile object with the one stored
		/// by Initialize. Before Initialize runs, only a result with a null object matches.
		/// </summary>
		protected bool IsResultForMe(ITileObjectResult gameResult)
		{
			return gameResult.TileObject == tileObject;
		}
	}
}
