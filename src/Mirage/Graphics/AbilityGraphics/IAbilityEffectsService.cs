/*
 * Gives ability effects their per-side anchors: mana icon transforms, mana display controllers,
 * and own or enemy base positions, each also reachable through a PlayerType lookup.
 */
using Pelsara.Mirage.UI.Windows.Gameplay;
using Pelsara.Mirage.Configs.Players;
using UnityEngine;
namespace Pelsara.Mirage.Graphics.AbilityGraphics
{
    public interface IAbilityEffectsService
    {
        void Initialize();

        RectTransform LocalManaIcon { get; }

        RectTransform RemoteManaIcon { get; }

        ManaDisplayController LocalManaDisplayController { get; }

        ManaDisplayController RemoteManaDisplayController { get; }

        Vector3 GetPlayerBasePosition(PlayerType playerType);

        /// <summary>
        /// Returns the base of the side opposing the given player.
        /// </summary>
        Vector3 GetEnemyBasePosition(PlayerType playerType);

        ManaDisplayController GetManaDisplayControllerForPlayer(PlayerType playerType);

        RectTransform GetManaIconForPlayer(PlayerType playerType);
    }
}
