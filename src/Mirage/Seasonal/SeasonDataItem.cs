/*
 * Serializable EnumItem subtype for one season, adding no members.
 */
using System;
using Pelsara.Framework.Enums;
using UnityEngine;

namespace Pelsara.Mirage.Seasonal
{
    [Serializable]
    public class SeasonDataItem : EnumItem
    {
        
    }
}
