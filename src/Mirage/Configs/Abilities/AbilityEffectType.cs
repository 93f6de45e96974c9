using UnityEngine;
using UnityEngine.Serialization;

namespace Pelsara.Mirage.Configs.Abilities {
	/// <summary>
	/// Every ability effect a card can carry, grouped into numeric bands: 0 to 42 for general
	/// effects, 100 to 118, 200 to 213 for heroes, and 301 to 308 for buildings. The numbers are
	/// explicit and some are skipped inside the bands, such as 109, 111, 205 to 207 and 306. Unity
	/// serializes enum fields by their integer value, so stored configs point at these numbers
	/// rather than the names. Renaming an entry keeps existing data valid, but renumbering or
	/// reusing a value silently changes what saved abilities mean. Entries marked as deprecated are
	/// kept so that data already using their numbers still loads. Add new effects with a fresh
	/// number instead of taking over a deprecated one.
	/// </summary>
	public enum AbilityEffectType
	{
		/// <summary>
		/// This ability has no assigned Effect
		/// </summary>
		None						= 0,
		/// <summary>
		/// This ability creates a bolt that moves toward the closet Chain in team allied toward enemy.
		/// Changes to allied building once it's close enough
		/// </summary>
		DirectDamage				= 1,
		/// <summary>
		/// Deprecated. Use GenericHealLink instead.
		/// This ability  creates a bolt that moves toward the closet Chain in team allied toward enemy.
		/// Changes to enemy building once it's close enough.
		/// </summary>
		Heal						= 2,
		/// <summary>
		/// Deprecated. Use the GenericCommand instead
		/// This ability creates a bolt that moves toward the closest allied Command Tile.
		/// </summary>
		IncreaseMana				= 3,
		/// <summary>
		/// Deprecated. Use GenericSpawnBolt instead
		/// This ability creates a bolt that moves toward the closest front chain for the enemy team.
		/// Creates a Freeze Instance.
		/// </summary>
		Freeze						= 4,
		/// <summary>
		/// Deprecated. Use GenericCommand instead.
		/// This ability creates a bolt that moves toward the closest allied Command Tile.
		/// </summary>
		GainMana					= 5,
		/// <summary>
		/// Deprecated. Use GenericAffectedArea instead.
		/// This ability temporally increases the bounds
		/// </summary>
		Boost						= 6,
		/// <summary>
		/// Deprecated. USe GenericDamageArea instead.
		/// This ability damages the surrounding Tiles for an allied building
		/// </summary>
		Blizzard					= 7,
		/// <summary>
		/// Deprecated. Use GenericDamageArea and CreateAbilityInstance to make permanent on spawn.
		/// This ability damages the surrounding tiles for an allied building, then creates an instance created at this tile
		/// with the ability Cleave under the owner's team. Not really functional.
		/// </summary>
		FrozenCleave				= 8,
		/// <summary>
		/// Deprecated. Use generic GenericDamageArea to create damage around on destroyed for a building.
		/// This ability damages the surrounding Tiles for an allied building that was destroyed.
		/// </summary>
		Cleave						= 9,
		/// <summary>
		/// DEPRECATED, USE CARD EFFECT INSTEAD
		/// This ability damages the surrounding tiles for an allied building that was placed.
		/// </summary>
		LadyRime					= 10,
		/// <summary>
		/// This ability creates a bolt that moves toward the closest chain in team allied toward enemy.
		/// Changes to allied building once close enough. Control Ability Origin to override origin position
		/// Control Ability Trajectory type to override trajectory type
		/// Control how much damage, whether the damage should be raw, and whether the bolt should only target enemy buildings with the Changer field.
		/// </summary>
		GenericDamageBolt			= 11,
		/// <summary>
		/// This ability is active while the building exists.
		/// To control how to react to changes to affecting buildings on a chain, use the ChangeHandler array.
		/// </summary>
		GenericAffected				= 12,
		/// <summary>
		/// This ability creates a bolt that moves toward the closest chain in team allied toward enemy.
		/// Changes to enemy building once close enough.
		/// The only overridable property is the ability origin.
		/// </summary>
		GenericHealLink				= 13,
		/// <summary>
		/// This ability spawns a building on the owned player's team chain type on the spawn chain.
		/// When the building is created, it is copying all the abilities for the associated ID.
		/// </summary>
		GenericSpawnBolt			= 14,
		/// <summary>
		/// This ability creates an explosion around the building in a certain bounds.
		/// If multiple abilities of the same type is available, the amounts are added up.
		/// Use the GenericDamageArea field.
		/// </summary>
		GenericDamageArea			= 15,
		/// <summary>
		/// This ability creates an healing around the building in a certain bounds.
		/// If multiple abilities of the same type is available, the amounts are added up.
		/// Use the GenericHealArea field.
		/// </summary>
		GenericHealArea				= 16,
		/// <summary>
		/// This ability changes the mana output of Command Tiles in a certain bounds.
		/// If multiple abilities of the same type is available, the last one takes effect.
		/// Use the GenericAffectedArea field.
		/// </summary>
		GenericCommandArea			= 17,
		/// <summary>
		/// This ability changes the command tile the building is associated with.
		/// Finds the closest command tile to the building with a matching or non-existent
		/// tile type and sets it as a dependent.
		/// Use the GenericCommand field.
		/// </summary>
		GenericCommand				= 18,
		/// <summary>
		/// This ability changes the area around the building.
		/// Only valid to have the RootAddend as generic.
		/// Use the GenericAffectedArea field.
		/// </summary>
		GenericAffectedArea			= 19,
		/// <summary>
		/// This ability damages the building until it no longer has any strength.
		/// No longer destroys itself.
		/// Use the GenericDestroy field.
		/// </summary>
		GenericDestroy				= 20,
		/// <summary>
		/// DEPRECATED
		/// This ability creates a bolt that moves toward the closest chain in team allied toward enemy.
		/// Changes to allied building once close enough.
		/// Normal bolts will destroy any Chains hit.
		/// </summary>
		DestroyDamageBolt			= 21,
		/// <summary>
		/// This ability creates a bolt that moves toward the closet Chain in team allied toward enemy.
		/// Changes to enemy building once it's close enough.
		/// </summary>
		GenericCommandHeal			= 22,
		/// <summary>
		/// If a building is destroyed, this spawns a certain number of bolts and has them move in a drain chain sequence.
		/// </summary>
		GenericDrainChain			= 23,
		/// <summary>
		/// This ability spawns a sequence of spells based on the sum of abilities or randomly depending on the amount
		/// holding.
		/// Use the AbilitySpellHand field.
		/// </summary>
		GenericSpellBolt			= 24,
		/// <summary>
		/// This ability creates damage at a certain point based on the position of this ability.
		/// Will destroy if strength goes below zero.
		/// </summary>
		GenericDestroyArea			= 25,
		/// <summary>
		/// This ability creates a bolt that will move toward the closest chain relative to the set direction.
		/// When it makes contact with a building, it converts it to the bolt's team.
		/// </summary>
		GenericConvertBolt			= 26,
		/// <summary>
		/// This ability creates a bolt that will move toward the closest chain relative to the set direction.
		/// When it makes contact with a building, it changes creates a poison instance which damages buildings over time.
		/// </summary>
		GenericPoisonBolt			= 27,
		/// <summary>
		/// This ability creates a bolt that will spawn a building toward the closest chain relative to the set direction.
		/// </summary>
		GenericSpawnShape			= 28,
		/// <summary>
		/// This ability creates a healing around the building in a certain shape.
		/// If multiple aeach bilities of the same type, the amounts are added up.
		/// Use the GenericHealShape field.
		/// </summary>
		GenericHealShape			= 29,
		/// <summary>
		/// This ability creates a healing around the building in a certain shaped area.
		/// If multiple abilities of the same type, the amounts are added up.
		/// Use the GenericCommandShape field.
		/// </summary>
		GenericHealCommandShape		= 30,
		/// <summary>
		/// This ability creates damage around the building in a certain shaped area.
		/// If multiple abilities of the same type, the amounts are added up.
		/// Use the GenericDamageShape field.
		/// </summary>
		GenericDamageShape			= 31,
		/// <summary>
		/// This ability creates a bolts relative to the set direction.
		/// Each bolt spawns a building at the end of its trajectory..
		/// </summary>
		GenericBoltAreaSpawn		= 32,
		/// <summary>
		/// DEPRECATED
		/// This ability creates a bolt that moves toward the closest chain in team allied toward enemy.
		/// Changes to enemy building once it's close enough.
		/// Normal bolts will destroy any Chains hit.
		/// </summary>
		ToadHero					= 33,
		/// <summary>
		/// This ability spawns a sequence of spells based on the sum of abilities or randomly depending on the amount
		/// holding onto the player's spell hand.
		/// Use the AbilitySpellHand field.
		/// </summary>
		GenericSpellBoltToHand		= 34,
		/// <summary>
		/// DEPRECATED
		/// This ability spawns a bolt on to the target queuing the action such that
		/// if it hits that bolt, it no longer exists.
		/// </summary>
		ChainsToSpawnBolt			= 35,
		/// <summary>
		/// This ability creates damage at a certain direction based on the direction of this ability.
		/// </summary>
		ReverseDamageArea			= 36,
		/// <summary>
		/// This ability provides the building with the ability to push buildings in a certain direction and pull in the
		/// opposite direction dealing damage when you do one or the other.
		/// </summary>
		GenericPushPullDamage		= 37,
		/// <summary>
		/// This ability spawns a bolt that travels randomly to one of the enemy 's chains and dealing damage.
		/// </summary>
		RandomDamageBolt			= 38,
		/// <summary>
		/// This ability spawns a bolt that travels randomly to one of the allied buildings and healing them.
		/// </summary>
		RandomHealBolt				= 39,
		/// <summary>
		/// This ability is similar to "Spell Bolt", but it draws the card into the player's hand and adds it to the
		/// player's deck.
		/// </summary>
		DrawCard					= 40,
		/// <summary>
		/// This ability discards a card from the player's hand and adds it to the player's discard deck.
		/// </summary>
		Discard						= 41,
		/// <summary>
		/// This ability replaces a card in the player's hand with another card and adds it to the player's deck.
		/// </summary>
		ReplaceCard					= 42,


		/// <summary>
		/// Deprecated. Instead see GenericDamageArea
		/// Does damage to around the origin in a shaped area.
		/// </summary>
		Bladestorm					= 100,
		/// <summary>
		/// Deprecated. Instead see Generic Command and Generic DamageBolt
		/// Creates a command tile that creates a bolt dependent on the amount of tiles
		/// that have that command tile as their dependent
		/// </summary>
		RainOfFrogs					= 101,
		/// <summary>
		/// Deprecated. Instead see GenericCommand and GenericSpawn
		/// Creates a command tile that creates a bolt dependent on the amount of tiles
		/// that have that command tile as their dependent with the parameter that is the official ID of 
		/// the ability
		/// </summary>
		PotionOfGrowth				= 102,
		/// <summary>
		/// Deprecated. Use GenericCommandHeal instead.
		/// </summary>
		BlessingOfLife				= 103,
		/// <summary>
		/// Deprecated. Use GenericCommand and GenericSpawn instead.
		/// Creates a command tile that creates a bolt dependent on the amount of tiles
		/// that have that command tile as their dependent
		/// </summary>
		BoostingElixer				= 104,
		/// <summary>
		/// Deprecated. Use GenericCommand instead.
		/// Creates an instance that works similar to Increased_Mana
		/// </summary>
		FlamingCyclone				= 105,
		/// <summary>
		/// Deprecated. User GenericCommand and GenericAffectedArea
		/// Creates an instance that works similar to Boost + a command tile
		/// </summary>
		NailBomb					= 106,
		/// <summary>
		/// Deprecated. Use GenericCommand and GenericDrainChain instead.
		/// Creates a command tile that creates a bolt dependent on the amount of tiles that have
		/// that command tile as their dependent.
		/// </summary>
		CurseOfStrings				= 107,
		/// <summary>
		/// Will boost the bounds of a building for a certain direction, and after a certain amount of boosts
		/// will destroy itself. Can be stagnant by adding the GenericCommandStagnant first action.
		/// Use the GenericAffectedArea field.
		/// Use the command.
		/// </summary>
		ToxicSacrifice				= 108,
		/// <summary>
		/// Deprecated. Use GenericSpawnBolt instead
		/// Works similar to Heal but with Kindreds.
		/// </summary>
		CallForAid					= 110,
		/// <summary>
		/// Deprecated. Use GenericSpawnBolt instead
		/// Similar to burn but with Kindreds
		/// </summary>
		SwiftVengeance				= 112,
		/// <summary>
		/// Deprecated. USe GenericHealArea instead
		/// Heals the building in a shaped area
		/// </summary>
		KindredsGrace				= 115,
		/// <summary>
		/// Deprecated. Instead see GenericCommandArea.
		/// Changes the mana output of Command Tiles in a certain bounds.
		/// </summary>
		HeraldsHymn					= 116,
		/// <summary>
		/// Deprecated. Instead see GenericSpellBolt.
		/// Creates a traveling across the chains for the enemy spell bolt, dealing more damage depending on the amount
		/// holding. Changes the dragon to the respective team.
		/// </summary>
		GiftOfTheWise				= 117,
		/// <summary>
		/// Deprecated. Instead see GenericSpellBolt
		/// Converts to a stronger Hero given a certain amount of Command Tiles hold that tile's ID
		/// as a dependency.
		/// </summary>
		IcicleBurst					= 118,

		/// <summary>
		/// This ability spawns a building. Copies movement abilities.
		/// </summary>
		RodentHero					= 200,
		/// <summary>
		/// Deprecated. See GenericSpellBolt
		/// Spawns a Hero that trains, granted that there is a certain amount of Command Tiles hold
		/// that tiles id as a dependency.
		/// </summary>
		SirenHero					= 201,
		/// <summary>
		/// This ability spawns a Dwarf Hero on the user's team chain. Copies this ability and all abilities associated
		/// with it's id.
		/// </summary>
		DwarfHero					= 202,
		/// <summary>
		/// Deprecated. See GenericSpellBolt
		/// Spawns a Hero that acts similarly to MAX, granted that there is a certain amount of command tiles
		/// holding that tile's id as a dependency.
		/// </summary>
		ConstructHero				= 203,
		/// <summary>
		/// Deprecated. See GenericSpellBolt
		/// Spawns a hero that deal finishing blows, otherwise converting into the owning player's chain with
		/// a lot of health. Copies all behavior and abilities to a respectful initial team.
		/// </summary>
		DragonHero					= 204,
		/// <summary>
		/// Deprecated. See GenericSpellBolt
		/// Spawns a hero that deals damage to enemy building automatically if close enough, otherwise converting
		/// into the owning player's chain with a lot of health. Copies all behavior and abilities to a respectful initial
		/// team.
		/// </summary>
		RavenHero					= 208,
		/// <summary>
		/// Deprecated. See GenericSpellBolt
		/// Spawns a hero that deals damage, otherwise converting into the owning player's chain with a lot of health.
		/// Copies all behavior and abilities to a respective initial team.
		/// </summary>
		BruteHero					= 209,
		/// <summary>
		/// Deprecated. See GenericSpellBolt
		/// Spawns a hero that deals damage, otherwise converting into the owning player's chain with a lot of health.
		/// Copies all behavior and abilities to a respective initial team.
		/// </summary>
		RecruitHero					= 210,
		/// <summary>
		/// Deprecated. See GenericSpellBolt
		/// Spawns a hero that heals. Then converts into the owning player's chain with deals damage when close to an enemy building
		/// and a lot of health. Copies all behavior and abilities to a respective initial team.
		/// </summary>
		SatyrHero					= 211,
		/// <summary>
		/// Deprecated. See GenericSpellBolt
		/// Spawns a hero that damages. Then converts into the owning player's chain with a lot of health.
		/// Copies all behavior and abilities to a respective initial team.
		/// </summary>
		SpellcasterHero				= 212,
		/// <summary>
		/// Deprecated. See GenericSpellBolt
		/// Spawns a hero that spawns it's building. Then converts into the owning player's chain with a lot of health.
		/// Copies all behavior and abilities to a respective initial team.
		/// </summary>
		UndeadHero					= 213,


		/// <summary>
		/// Spawns it's own building, but intrenal to the building.
		/// </summary>
		SatyrBuilding				= 301,
		/// <summary>
		/// Deprecated. See GenericDamageArea and GenericDamageBolt and GenericSpellBolt
		/// Spawns it's own building + on creation burns all tiles on either end.
		/// </summary>
		ConstructBuilding			= 302,
		/// <summary>
		/// Deprecated.
		/// Spawns it's own building + on creation burns all over the board with competing instances
		/// Must use GenericSpellbolt to activate.
		/// </summary>
		KnightBuilding				= 303,
		/// <summary>
		/// Use Generic Destroy Area and Affected area instead...
		/// Spawns it's own building +on creation burns all over the board + whenever destroyed damages
		/// a building attached and burns
		/// </summary>
		UndeadBuilding				= 304,
		/// <summary>
		/// Deprecated. See GenericDamageArea + GenericAffectedArea
		/// Spawns itself + on creation burns all over the board + whenever destroyed damages a building attached
		/// + Instances will permanently exist over the entire board.
		/// </summary>
		B002_KnightBuilding			= 305,
		/// <summary>
		/// Use Generic Destroy Area and Affected area instead...
		/// Spawns it's own building --- whenever an instance is placed and the burn occurs it buffs the
		/// decaying value of the building
		/// </summary>
		RodentBuilding				= 307,
		/// <summary>
		/// Use Generic Destroy Area and Affected area instead...
		/// Spawns its own buildings with a whole lot of health
		/// </summary>
		DwarfBuilding				= 308,
	}
}
