/*
 * Builds the in-match part of the window tree: the matchmaking window, the gameplay HUD, the
 * detailed card popup, the end windows with their controller, and the reward display's screens.
 * Most HUD parts are new RectTransform children made by Child, each given one component whose
 * serialized fields are then written through JsonUtility.FromJsonOverwrite. End windows are
 * referred to by window ID path strings, while reward screens are referred to by instance ID, so
 * the screens must exist before the display's list is written. AddRewardScreens needs the
 * RewardDisplayWindow child that BuildMainMenu adds.
 */
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.UI.Windows;
using Pelsara.Mirage.UI.Windows.Gameplay;
using Pelsara.Mirage.UI.Windows.Matchmaking;
using Pelsara.Mirage.UI.Windows.RewardDisplay;
using Pelsara.Mirage.UI.Widgets.Ranking;
using UnityEngine;

namespace Pelsara.Mirage.SceneManagement
{
    public static partial class GameStart
    {
        /// <summary>
        /// The match's part of the game scene: matchmaking, the gameplay window with its HUD (hand,
        /// drag pointer, bin, done button, mana, played-card log, emotes), the card popup, the end
        /// screens of each game type with their controller, and the reward display's screens.
        /// </summary>
        static partial void BuildMatch(GameObject windows)
        {
            MatchmakingWindow matchmaking = AddWindow<MatchmakingWindow>(windows, "MatchmakingWindow", "Background");
            // The header shows the searching message key.
            JsonUtility.FromJsonOverwrite("{\"messageKey\": \"matchmaking_searching\"}", Child(matchmaking, "Header").AddComponent<Header>());
            Child(matchmaking, "CardLore").AddComponent<MatchmakingCardLoreVisualizer>();

            GameplayWindow gameplay = AddWindow<GameplayWindow>(windows, "GameplayWindow", "DefaultOverlay");
            Child(gameplay, "GameplayMessages").AddComponent<GameplayMessageService>();
            // The drag pointer comes from the controller added on PlayerCards and is moved up to
            // the gameplay window, keeping its local layout.
            CardDragPointer pointer = Child(gameplay, "PlayerCards").AddComponent<PlayerCardVisualsController>().CardDragPointer;
            pointer.transform.SetParent(gameplay.transform, false);
            // The pointer's drop box is pulled out to the gameplay window and stretched over the
            // screen. On a 1920x1080 screen it becomes 1920 by 1080, centred at world position
            // (960, 540); the world position is set here, not the local one.
            RectTransform field = (RectTransform)pointer.GetComponentInChildren<UI.Widgets.Generic.CardVisualsDropbox>(true).transform;
            field.SetParent(gameplay.transform, false);
            field.sizeDelta = new Vector2(Screen.width, Screen.height);
            field.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            JsonUtility.FromJsonOverwrite("{\"yourTurnLocalizationKey\": \"gameplay_your_turn\", \"enemyTurnLocalizationKey\": \"gameplay_enemy_turn\", \"endTurnLocalizationKey\": \"gameplay_end_turn\"}", Child(gameplay, "DoneButton").AddComponent<DoneButtonController>());
            // The mana display and the local name follow the local player; the opponent card
            // display and the remote name follow the remote player.
            JsonUtility.FromJsonOverwrite("{\"playerType\": \"LocalPlayer\"}", Child(gameplay, "Mana").AddComponent<ManaDisplayController>());
            JsonUtility.FromJsonOverwrite("{\"playerType\": \"RemotePlayer\"}", Child(gameplay, "OpponentCard").AddComponent<OpponentCardDisplayController>());
            // The log's entry template under the added log is passed through Prefab.
            Prefab(Child(gameplay, "PlayedCardLog").AddComponent<PlayedCardLog>().transform.Find("logPrefab"));
            JsonUtility.FromJsonOverwrite("{\"playerType\": \"LocalPlayer\"}", Child(gameplay, "LocalName").AddComponent<PlayerNameDisplayController>());
            JsonUtility.FromJsonOverwrite("{\"playerType\": \"RemotePlayer\"}", Child(gameplay, "RemoteName").AddComponent<PlayerNameDisplayController>());
            Transform emotes = Child(gameplay, "Emotes").AddComponent<EmoteController>().transform;
            Prefab(emotes.Find("emoteDisplayItemPrefab")).gameObject.AddComponent<EmoteVisualizer>();
            // The picker's emotes and mute toggle stand inside its window, which closes.
            emotes.Find("emoteLayoutGroup").SetParent(emotes.Find("windowCanvasGroup"), false);
            emotes.Find("muteToggle").SetParent(emotes.Find("windowCanvasGroup"), false);
            // The card popup closes on a tap on its background; a card shown from a tile first
            // plays on the grid's card animation.
            AddWindow<DetailedCardPopupWindow>(windows, "DetailedCardPopupWindow", "Popup").transform.Find("background").gameObject.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(DetailedCardPopupWindow.Hide);
            // The grid animation's trigger and state names.
            JsonUtility.FromJsonOverwrite("{\"playCardTrigger\": \"playCard\", \"showCardTrigger\": \"showCard\", \"resetTrigger\": \"reset\", \"playCardEndState\": \"playCardEnd\", \"showCardState\": \"showCard\"}",
                Child(gameplay, "AnimateCardOnGrid").AddComponent<AnimateCardOnGrid>());

            // Builds one entry per slot, in the mode order Casual, Ranked, Campaign, Casual,
            // Casual, so the last two slots reuse the casual windows. An entry reads like
            // {"winWindow": "Enums/WindowIDs/CasualVictoryWindow", "loseWindow":
            // "Enums/WindowIDs/CasualDefeatWindow"}.
            string ends = "";
            foreach (string mode in new[] { "Casual", "Ranked", "Campaign", "Casual", "Casual" })
            {
                ends += (ends.Length > 0 ? ", " : "") + "{\"winWindow\": \"Enums/WindowIDs/" + mode + "VictoryWindow\", \"loseWindow\": \"Enums/WindowIDs/" + mode + "DefeatWindow\"}";
            }

            // The three distinct modes give six end windows, CasualVictoryWindow and
            // CasualDefeatWindow followed by the Ranked and Campaign pairs, named to match the IDs
            // the entries above refer to.
            foreach (string end in new[] { "Casual", "Ranked", "Campaign" }.SelectMany(mode => new[] { mode + "VictoryWindow", mode + "DefeatWindow" }))
            {
                AddWindow<GameplayEndWindow>(windows, end, "Background");
            }

            // The controller sits on a new root object outside the windows tree and takes the five
            // entries in their order.
            JsonUtility.FromJsonOverwrite("{\"ResultScreensPerGameMode\": [" + ends + "]}", new GameObject("GameplayEndWindowController").AddComponent<GameplayEndWindowController>());
            // Finds the display by name; without a RewardDisplayWindow child, Find returns null
            // and the call throws.
            AddRewardScreens(windows.transform.Find("RewardDisplayWindow").GetComponent<RewardDisplayWindow>());
        }

        /// <summary>
        /// The reward display's screen for each reward type, in the order of RewardType.
        /// </summary>
        private static void AddRewardScreens(RewardDisplayWindow display)
        {
            // Eleven screens, where index i serves the RewardType with value i; the two
            // MatchResultGUI entries give two reward types the same kind of screen.
            System.Type[] screens =
            {
                typeof(GoldRewardGUI), typeof(GemRewardGUI), typeof(WildcardRewardGUI), typeof(RankRewardGUI), typeof(CardRewardGUI), typeof(PackRewardGUI),
                typeof(MatchResultGUI), typeof(MatchResultGUI), typeof(QuestRewardGUI), typeof(RankedWinRewardGUI), typeof(ChestRewardGUI)
            };
            string ids = "";
            for (int i = 0; i < screens.Length; i++)
            {
                // Each screen is named after its RewardType value, so a value without a name gives
                // its number, and it starts inactive.
                GameObject screen = Child(display, ((RewardType)i).ToString());
                screen.SetActive(false);
                // The added screen's instance ID joins the list in index order, so rewardGuis[i]
                // is the screen for RewardType i.
                ids += (i > 0 ? ", " : "") + "{\"instanceID\": " + screen.AddComponent(screens[i]).GetInstanceID() + "}";
                // Every trophy bar under the screen, inactive ones too, gets a TrophyIndicator
                // child.
                foreach (TrophyBar bar in screen.GetComponentsInChildren<TrophyBar>(true))
                {
                    Child(bar, "TrophyIndicator").AddComponent<TrophyIndicator>();
                }
            }

            JsonUtility.FromJsonOverwrite("{\"rewardGuis\": [" + ids + "]}", display);
            // The pack screen's sound per rarity and its card's highlight per rarity.
            PackRewardGUI pack = display.GetComponentInChildren<PackRewardGUI>(true);
            // Four empty objects give the sounds array four default entries, one per rarity.
            JsonUtility.FromJsonOverwrite("{\"raritySounds\": [{}, {}, {}, {}]}", pack);
            JsonUtility.FromJsonOverwrite("{\"rarityVisuals\": [{\"Rarity\": \"Common\"}, {\"Rarity\": \"Rare\"}, {\"Rarity\": \"Epic\"}, {\"Rarity\": \"Legendary\"}]}", pack.transform.Find("cardOpeningAnimator").GetComponent<CardOpeningAnimatorController>());
            // The visualizer under the Quest child is passed through Prefab and gets a
            // CanvasGroup.
            Prefab(display.transform.Find("Quest/visualizer")).gameObject.AddComponent<CanvasGroup>();
        }

        /// <summary>
        /// Makes a new RectTransform object under the parent with worldPositionStays false, so it
        /// sits at the parent's local origin.
        /// </summary>
        private static GameObject Child(Component parent, string name)
        {
            GameObject child = new GameObject(name, typeof(RectTransform));
            child.transform.SetParent(parent.transform, false);
            return child;
        }
    }
}
