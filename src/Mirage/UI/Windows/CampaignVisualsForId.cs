/*
 * Serializable record tying a database ID to name and description keys, a background and sprites.
 */
using System;
using Pelsara.Mirage.Camera;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows
{
    [Serializable]
    public class CampaignVisualsForId
    {
        public string databaseId;
        public string nameKey;
        public Camera.Background bg;
        public Sprite icon;
        public Sprite bgVisuals;
        public string descriptionKey;
    }
}
