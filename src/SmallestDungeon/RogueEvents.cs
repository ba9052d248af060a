using MoreMountains.InventoryEngine;

namespace MoreMountains.SmallestDungeon
{
	/// <summary>
	/// The phases and moments of a game that the managers tell each other about
	/// </summary>
	public enum RogueEvents { PreFight, SpawnEnemies, EnemiesSpawned, Fight, PostFight, AllEnemiesAreDead, AllPlayersAreDead, GameOver, Loot, Lootable, LootComplete, RestartFight, PotionConsumed }

	public struct RogueEvent
	{
		public RogueEvents EventType;

		public RogueEvent(RogueEvents eventType)
		{
			EventType = eventType;
		}
	}

	/// <summary>
	/// Raised when a loot card has been chosen, with its item
	/// </summary>
	public struct LootEvent
	{
		public InventoryItem LootItem;

		public LootEvent(InventoryItem lootItem)
		{
			LootItem = lootItem;
		}
	}

	/// <summary>
	/// Raised when a hero or an enemy dies
	/// </summary>
	public struct CharacterDeadEvent
	{
		public Character DeadCharacter;

		public CharacterDeadEvent(Character deadCharacter)
		{
			DeadCharacter = deadCharacter;
		}
	}
}
