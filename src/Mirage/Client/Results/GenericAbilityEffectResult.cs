/*
 * Turns a serialized ability-activation result into client objects: source model, player, trigger
 * type, and one entry per effect with source tiles, affected tiles and per-tile amounts. The
 * constructor parses an array of GenericAbilityEffectData and resolves every id through
 * ClientModel lookups. The indexers reach any effect entry directly. The flat properties
 * (SourceTiles, AffectedTiles, AffectedTileData, GenericAmount, GenericValue) read only the entry
 * selected by AbilityIterator, so callers set it before reading them. An iterator at or past the
 * entry count yields empty arrays, 0 or null.
 */
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Framework.Enums;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Client.Tasks;
using Pelsara.Mirage.Configs.AbilityTriggers;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

namespace Pelsara.Mirage.Client.Results
{
    /// <summary>
    /// Plain serializable shape whose public fields mirror the incoming payload.
    /// </summary>
    [Serializable]
    public class GenericAbilityEffectData
    {
        [Serializable]
        public class TileEffectData
        {
            public string tileId;
            public int amount;
        }

        public string effectType;
        public string[] sourceTileIds;
        public TileEffectData[] affectedTileData;
        public int genericAmount;
        public string genericValue;
    }

    public class AbilityEffectTypeExtensions : EnumExtensions<AbilityEffectType>
    {

    }

    /// <summary>
    /// Maps the serialized type name "AbilityActivatedResult" to this class.
    /// </summary>
    [GameResultTypeForSerializedType("AbilityActivatedResult")]
    public class GenericAbilityEffectResult : GameResult, IAbilityEffectResult
    {
        /// <summary>
        /// Stays empty unless the source has visuals with at least one ability effect type;
        /// otherwise it holds that first type's name.
        /// </summary>
        private string abilityEffectType = "";
        private ClientModel source;
        /// <summary>
        /// Values at or above the entry count make the flat properties return empty results; it
        /// must not be negative, since only the upper bound is checked.
        /// </summary>
        private int abilityIterator;
        private AbilityTriggerType abilityTriggerType;
        private Player player;

		public ClientModel Source {
            get { return source; }
        }

        public int AbilityIterator
        {
            get { return abilityIterator; }
            set { abilityIterator = value; }
        }

        public string AbilityEffectType
        {
            get { return abilityEffectType; }
        }

		public AbilityTriggerType AbilityTriggerType {
            get { return abilityTriggerType; }
        }

		public Player Player {
            get { return player; }
        }

        private List<AbilityEffectData> abilityEffectData;
        private class AbilityEffectData : IAbilityEffectData
        {
            public List<Tile> sourceTiles = new List<Tile>();
            public List<Tile> affectedTiles = new List<Tile>();
            /// <summary>
            /// If the same Tile instance is listed twice, affectedTiles keeps both entries while
            /// the later amount overwrites the earlier one here.
            /// </summary>
            public Dictionary<Tile, int> amountPerEffectedTile = new Dictionary<Tile, int>();

            public AbilityEffectType EffectType { get; set; }
            public List<Tile> SourceTiles {get { return sourceTiles; }}
            public Tile FirstSourceTile {get { return sourceTiles.FirstOrDefault(); }}
            public List<Tile> AffectedTiles {get { return affectedTiles; }}
            public Tile FirstAffectedTile {get { return affectedTiles.FirstOrDefault(); }}

            /// <summary>
            /// Tiles without a stored amount yield 0 because TryGetValue leaves the default.
            /// </summary>
            public int GetAmount(Tile tile)
            {
                int amount = 0;
                amountPerEffectedTile.TryGetValue(tile, out amount);
                return amount;
            }

            /// <summary>
            /// Example: with two affected tiles, index 2 returns 0 instead of throwing.
            /// </summary>
            public int GetAmount(int index)
            {
                if(affectedTiles.IsIndexInRange(index) == false)
                    return 0;

                return GetAmount(affectedTiles[index]);
            }

            public int GenericAmount { get; set; }
            public string GenericValue { get; set; }
        }

        /// <summary>
        /// Out-of-range indexes return null rather than throwing.
        /// </summary>
        public IAbilityEffectData this[int index] { 
            get 
            {                
                return (abilityEffectData.IsIndexInRange(index)) ?
                    (IAbilityEffectData)abilityEffectData[index] : null;
            } 
        }

        /// <summary>
        /// Returns the first entry of that effect type, or null when none matches.
        /// </summary>
        public IAbilityEffectData this[AbilityEffectType type] { 
            get { return abilityEffectData.FirstOrDefault(d => d.EffectType == type);} 
        }
		
		public GenericAbilityEffectResult(string sourceId, int triggerType, string playerId, GenericAbilityEffectData[] abilityEffectData)
        {
            ParseAbilityEffectData(sourceId, triggerType, playerId, abilityEffectData);
        }

        private void ParseAbilityEffectData(string sourceId, int triggerType, string playerId, GenericAbilityEffectData[] abilityEffectData)
        {
            source = ClientModel.FromId(sourceId);
            player = ClientModel<Player>.FromId(playerId);
            // Visuals come from a Card or from a TileObject's card template; they are null when
            // the source is neither.
            var sourceVisuals = (source as Card)?.Visuals ?? (source as TileObject)?.CardTemplate.Visuals;
            if (sourceVisuals != null)
            {
                var effect = sourceVisuals.AbilityEffectTypes.FirstOrDefault();
                if (effect != null)
                {
                    abilityEffectType = effect.name;
                }
            }
            this.abilityTriggerType = (AbilityTriggerType)triggerType;
            this.abilityEffectData = new List<AbilityEffectData>();
            // The array must be non-null, and so must each entry's sourceTileIds, which Select
            // reads directly; affectedTileData may be null.
            for(int i = 0; i < abilityEffectData.Length; i++)
            {
                AbilityEffectData data = new AbilityEffectData();
                this.abilityEffectData.Add(data);
                // Maps the effect-type string to an AbilityEffectType through
                // EnumExtensions.GetValue.
                data.EffectType = EnumExtensions<AbilityEffectType>.GetValue(abilityEffectData[i].effectType);
                data.sourceTiles = abilityEffectData[i].sourceTileIds.Select(tileId => ClientModel<Tile>.FromId(tileId)).ToList();
                data.GenericAmount = abilityEffectData[i].genericAmount;
                data.GenericValue = abilityEffectData[i].genericValue;
                if (abilityEffectData[i].affectedTileData != null)
                {                    
                    for(int j=0; j<abilityEffectData[i].affectedTileData.Length; j++)
                    {
                        GenericAbilityEffectData.TileEffectData tileEffectData = abilityEffectData[i].affectedTileData[j];                        
                        Tile tile = ClientModel<Tile>.FromId(tileEffectData.tileId);
                        data.affectedTiles.Add(tile);
                        data.amountPerEffectedTile[tile] = tileEffectData.amount;
                    }
                }                    
            }
        }

        public Tile SourceTile { 
            // First source tile of the current entry, or null when it has none.
            get { return SourceTiles.Length > 0 ? SourceTiles[0] : null;}
        }

        public Tile[] SourceTiles { 
            get {
                if(abilityIterator >= abilityEffectData.Count)
                    return new Tile[0];

                return abilityEffectData[abilityIterator].sourceTiles.ToArray();
            }
        }

        public Tile AffectedTile { 
            get { return AffectedTiles.Length > 0 ? AffectedTiles[0] : null;}
        }

        public Tile[] AffectedTiles { 
            get {
                if(abilityIterator >= abilityEffectData.Count)
                    return new Tile[0];

                return abilityEffectData[abilityIterator].affectedTiles.ToArray();
            }
        }

        public int AffectedTileDataAmount { 
            // First amount of the current entry, or 0 when it has no affected tiles.
            get { return AffectedTileData.Length > 0 ? AffectedTileData[0] : 0;} 
        }

        public int[] AffectedTileData { 
            get {
                if(abilityIterator >= abilityEffectData.Count)
                    return new int[0];

                // Amounts follow affected-tile order, so data[i] belongs to AffectedTiles[i].
                // Example: tiles A with 3 and B with 5 give [3, 5]. The direct dictionary lookup
                // works because parsing adds each tile and its amount together.
                int[] data = new int[AffectedTiles.Length];
                for(int i = 0; i < data.Length; i++)
                {
                    data[i] = abilityEffectData[abilityIterator].amountPerEffectedTile[abilityEffectData[abilityIterator].AffectedTiles[i]];
                }
                return data;
            } 
        }

        public int GenericAmount {
            get{
                if(abilityIterator >= abilityEffectData.Count)
                    return 0;

                return abilityEffectData[abilityIterator].GenericAmount;
            } 
        }

        public string GenericValue {
            get{
                // Null, not an empty string, when the iterator is out of range.
                if(abilityIterator >= abilityEffectData.Count)
                    return null;

                return abilityEffectData[abilityIterator].GenericValue;
            } 
        }
    }
}
