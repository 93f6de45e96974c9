/*
 * Shows the seat's league short name and league rank, both derived from the player's trophies,
 * when a game starts. It also redraws on every language change until the game terminates, when
 * that subscription is removed.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Localization.UI;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Multiplayer.Ranking;
using TMPro;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
    public sealed class RankDisplayController : PlayerDisplayController
    {
        [SerializeField]
        private TextMeshProUGUI textLabel = null;

        [SerializeField]
        private string templateKey = "gameplay_rank";

        private LocalizationKey localizedTemplate;

        protected override void OnGameInitialized()
        {
            base.OnGameInitialized();

            localizedTemplate = new LocalizationKey(templateKey);

            Display();
            Service<ILocalizationService>.Instance.OnLanguageChangeEvent += OnLocalizationChanged;
        }

        protected override void OnGameTerminated()
        {
            base.OnGameTerminated();
            Service<ILocalizationService>.Instance.OnLanguageChangeEvent -= OnLocalizationChanged;
        }

        private void OnLocalizationChanged(ILocalizationService service)
        {
            Display();
        }

        /// <summary>
        /// The label is cleared first, so a player with Rank 0 or less ends up with an empty label;
        /// otherwise the text is the short league name, a space and the league rank from
        /// ConvertTrophiesToLeagueRank.
        /// </summary>
        private void Display()
        {
            textLabel.text = "";

            if (player.Rank <= 0) 
                return;

            int leagueIdx = Service<IRankingService>.Instance.GetLeagueForTrophyCount(player.Trophies).Value;
            string playerLeagueName = Service<IRankingService>.Instance.GetLeagueVisuals(leagueIdx).GetShortName();
            int playerLeagueRank = Service<IRankingService>.Instance.ConvertTrophiesToLeagueRank(player.Trophies);
            textLabel.text = playerLeagueName + " " + playerLeagueRank;
        }
    }
}
