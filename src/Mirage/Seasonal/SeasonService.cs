/*
 * Holds the current seasonal visuals choice, read once from the server startup config, and lets
 * listeners wait for it. Initialize looks up the season named under the current-event-visuals key,
 * IsSeason compares against it with ==, and OnInitialized also notifies handlers added after
 * initialization.
 */
using System;

using Pelsara.Framework.Enums;
using Pelsara.Mirage.Multiplayer;

using UnityEngine;

namespace Pelsara.Mirage.Seasonal
{
    public class SeasonService
    {
        #region Private Constants

        private const string SEASON_VISUALS_KEY = "current-event-visuals";

        #endregion

        #region Public Events

        public event System.Action OnInitialized
        {
            // A handler added after initialization is stored and also invoked at once, so adding
            // it before or after Initialize works.
            add
            {
                onInitialized += value;

                if (initialized)
                {
                    value.Dispatch();
                }
            }
            remove
            {
                onInitialized -= value;
            }
        }

        private event System.Action onInitialized;

        #endregion

        #region Private Members

        private SeasonDataItem currentSeason;

        private bool initialized;

        #endregion

        #region Public Methods

        public void Initialize(ServerStartupData startupData)
        {
            if (initialized)
            {
                Debug.LogWarning("The service was already initialized.");
                return;
            }

            // Without a Seasons/SeasonData asset in Resources, initialized stays false, no handler
            // is notified and a later call can try again.
            if (UnityEngine.Resources.Load<SeasonData>("Seasons/SeasonData") == null)
            {
                return;
            }

            // When the key is absent, currentSeason stays null.
            if (startupData.GeneralConfig.ContainsKey(SEASON_VISUALS_KEY))
            {
                currentSeason = Enum<SeasonDataItem>.GetEnumItemByName(startupData.GeneralConfig[SEASON_VISUALS_KEY]);
            }

            initialized = true;

            onInitialized.Dispatch();
        }

        public bool IsSeason(SeasonDataItem season)
        {
            return currentSeason == season;
        }

        #endregion
    }
}
