/*
 * Registers the seven services that take the startup data, each a new instance.
 * RemoteResourceService is registered under IResourceService and RankingService under
 * IRankingService; the rest are registered under their own classes. RegisterNetworkServices calls
 * this method after it has registered the network clients and MultiplayerService.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Events;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Ranking;
using Pelsara.Mirage.Quest;
using Pelsara.Mirage.Resources;
using Pelsara.Mirage.Seasonal;
using Pelsara.Mirage.Timers;

namespace Pelsara.Mirage.SceneManagement
{
    public static partial class GameStart
    {
        /// <summary>
        /// The plain services that ConnectionFlow.InitializeServices feeds with the startup data.
        /// </summary>
        static partial void RegisterStartupDataServices()
        {
            Service<IResourceService>.Register(new RemoteResourceService(), true);
            // TimerService's OnRegister adds callbacks to listeners it gets from
            // MultiplayerService, and that service is registered before this method runs.
            Service<TimerService>.Register(new TimerService(), true);
            Service<IRankingService>.Register(new RankingService(), true);
            Service<UserDataService>.Register(new UserDataService(), true);
            Service<SeasonService>.Register(new SeasonService(), true);
            Service<EventService>.Register(new EventService(), true);
            Service<QuestService>.Register(new QuestService(), true);
        }
    }
}
