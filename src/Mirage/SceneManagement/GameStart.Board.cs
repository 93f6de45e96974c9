using System;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Camera;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Tasks;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Graphics.AbilityGraphics;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Pelsara.Mirage.SceneManagement
{
    public static partial class GameStart
    {
        /// <summary>
        /// The in-game camera, and the board: its grid, tiles, the visuals manager with the
        /// prefabs it makes piece and card visuals from, and the ability-effects service. A match
        /// loads its arena, which holds the two bases, as the scene after its board layout.
        /// </summary>
        static partial void BuildBoard()
        {
            if (Service<CameraController>.Instance == null)
            {
                Service<CameraController>.Register(new CameraController(), false);
            }

            GameObject camera = new GameObject("InGameCamera", typeof(UnityEngine.Camera), typeof(CameraEffects), typeof(IngameCameraController));
            JsonUtility.FromJsonOverwrite("{\"type\": \"InGame\", \"camera\": {\"instanceID\": " + camera.GetComponent<UnityEngine.Camera>().GetInstanceID() + "}}",
                camera.AddComponent<CameraObject>());
            // The scene's main camera looks down on the board from above its middle, the local
            // player's side at the bottom.
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(2.5f, 10f, 3f);
            camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);

            // The first column stands at x 1: a base numbers its gates by the world x less one.
            GameObject board = new GameObject("Board", typeof(BoardGrid), typeof(TileVisualsController));
            board.transform.position = Vector3.right;
            new GameObject("AbilityEffects", typeof(AbilityEffectsService)).transform.SetParent(board.transform, false);
            JsonUtility.FromJsonOverwrite("{\"tileVisualsPrefab\": \"Prefabs/Board/TileVisuals\", \"cardVisualsPrefab\": \"Prefabs/Board/CardVisuals\", "
                + "\"unitVisualsPrefab\": \"Prefabs/Board/UnitVisuals\", \"heroVisualsPrefab\": \"Prefabs/Board/HeroVisuals\", "
                + "\"buildingVisualsPrefab\": \"Prefabs/Board/BuildingVisuals\"}", board.AddComponent<VisualsManager>());

            foreach (BoardLayout layout in Enum.GetValues(typeof(BoardLayout)))
            {
                if (layout != BoardLayout.Undefined)
                {
                    SceneManager.RegisterBuilder((int)layout + 1, BuildArena, layout.ToString());
                }
            }
        }

        /// <summary>
        /// A match's arena: the local and the remote player's base, each with a gate a column and
        /// the tasks that play its strength, damage and destruction.
        /// </summary>
        private static void BuildArena()
        {
            foreach (PlayerType playerType in new[] { PlayerType.LocalPlayer, PlayerType.RemotePlayer })
            {
                GameObject playerBase = new GameObject(playerType + "Base", typeof(BaseStrengthIndicator), typeof(PlayDamageAnimationTask), typeof(ShakeDamageTask), typeof(BaseDestroyTask));
                string gates = "";
                for (int i = 0; i < 4; i++)
                {
                    GameObject gate = new GameObject("Gate" + i, typeof(ParticleSystem));
                    gate.transform.SetParent(playerBase.transform, false);
                    gates += (i > 0 ? ", " : "") + "{\"instanceID\": " + gate.GetComponent<ParticleSystem>().GetInstanceID() + "}";
                }
                JsonUtility.FromJsonOverwrite("{\"playerType\": \"" + playerType + "\", \"gateParticles\": [" + gates + "]}", playerBase.AddComponent<BaseVisuals>());
            }
        }
    }
}
