/*
 * Animates one star in a row of ranked stars. RankedStarData gives the league whose RankColor the
 * fill fades to, and whether the fill shows at all. Each display finishes any running tweens and
 * resets the star to invisible. It then staggers the scale, outline fade and fill colour by the
 * star's sibling position, so a row pops in one star after another.
 */
using DG.Tweening;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Ranking;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using UnityEngine;
using UnityEngine.UI;
using PlayerData = Pelsara.Mirage.Multiplayer.Socket.MessageData.PlayerData;

namespace Pelsara.Mirage.UI.Visualizers
{
    public struct RankedStarData
    {
        public int league;
        public bool active;

        public RankedStarData(int league, bool active)
        {
            this.league = league;
            this.active = active;
        }
    }
    
    public class RankedStarVisualizer : DataVisualizer<RankedStarData>
    {
        private Framework.Core.ServiceLocator.ServiceReference<UserDataService> userDataService;
        private Framework.Core.ServiceLocator.ServiceReference<IRankingService> rankingService;

        [SerializeField]
        private Image outline;
        [SerializeField]
        private Image fill;
        
        protected override void OnDisplay()
        {
            LeagueDataItem league = rankingService.Reference.GetLeagueVisuals(Item.league);
                
            // Completing rather than just stopping the old tweens restores the outline's final
            // alpha, which the From fade below uses as its end value.
            outline.DOKill(true);
            fill.DOKill(true);
            transform.DOKill(true);

            // Sibling 2 gets a delay of 0.9 s: it scales in after 0.27 s, its outline fades in
            // from transparent after 0.81 s and its fill tints after 0.9 s.
            float delay = 0.8f + transform.GetSiblingIndex() * 0.05f;
            
            fill.color = new Color(1f, 1f, 1f, 0f);
            fill.gameObject.SetActive(Item.active);
            transform.localScale = Vector3.zero;
            
            outline.DOFade(0f, 0.5f).From().SetDelay(delay * 0.9f);
            fill.DOColor(league.RankColor, 0.26f).SetDelay(delay);
            transform.DOScale(1f, 0.35f).SetEase(Ease.OutBack).SetDelay(delay * 0.3f);
        }
    }
}
