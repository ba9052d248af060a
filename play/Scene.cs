// Builds the game's scene on the engine stand-in, as the editor's scene would hold it.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using MoreMountains.SmallestDungeon;
using Spine.Unity;

public static class Scene
{
	/// Starts a new world holding the scene; its objects start on the next Engine.Step.
	public static void Build()
	{
		// The reset destroys the previous world's objects and coroutines and sets the clock back
		// to 0. Each active object's components below get Awake and OnEnable as they are added,
		// and Start on the first Step.
		Engine.Reset();
		new GameObject("Main Camera").AddComponent<Camera>().gameObject.AddComponent<CameraShaker>();
		// The count is set after AddComponent, so GameManager's Awake and OnEnable have already
		// run without it.
		new GameObject("GameManager").AddComponent<GameManager>().PotionsCount = 3;

		BackgroundMusic music = new GameObject("BackgroundMusic").AddComponent<BackgroundMusic>();
		music.SoundClip = new AudioClip { name = "BackgroundMusic" };
		music.Loop = true;

		GameObject level = new GameObject("LevelManager");
		// The collider is centred on the object's position, so its bounds span 10 by 6 units
		// around it.
		level.AddComponent<BoxCollider2D>().size = new Vector2(10, 6);
		LevelManager levelManager = level.AddComponent<LevelManager>();
		levelManager.PotionSfx = new AudioClip { name = "Potion" };
		levelManager.Players = new List<Character>();
		for (int i = 1; i <= 4; i++)
		{
			// Each hero starts with 100 health, 10 attack strength and speed 2.
			Character hero = NewCharacter(new GameObject("Hero" + i), Character.CharacterTypes.Player, 100, 10, 2);
			hero.gameObject.AddComponent<SpriteRenderer>();
			hero.gameObject.AddComponent<DepthManager>();
			hero.gameObject.AddComponent<CharacterHeroPower>();
			// The heroes stand in a column at x = -4, at y = 2.5, 1, -0.5 and -2.
			hero.transform.position = new Vector3(-4, 2.5f - 1.5f * (i - 1), 0);
			levelManager.Players.Add(hero);
		}

		GameObject spawner = new GameObject("EnemySpawnManager");
		MultipleObjectPooler pooler = spawner.AddComponent<MultipleObjectPooler>();
		for (int i = 1; i <= 9; i++)
		{
			// prefabs stay inactive: the pooler hands out copies of them
			GameObject prefab = new GameObject("Enemy" + i);
			// The prefab is deactivated before its components are added, so Attach sends them
			// neither Awake nor OnEnable.
			prefab.SetActive(false);
			// Enemy i has 10 + 5i health, no attack and speed 0.5 + 0.1i. Enemy1 gets 15 health
			// and speed 0.6, and Enemy9 gets 55 health and speed 1.4.
			NewCharacter(prefab, Character.CharacterTypes.Enemy, 10 + 5 * i, 0, 0.5f + 0.1f * i);
			prefab.AddComponent<MeshRenderer>();
			prefab.AddComponent<SkeletonAnimator>();
			prefab.AddComponent<DepthManagerSpine>();
			// On its Start, the pooler makes 5 inactive copies of each of the 9 prefabs, 45 in
			// all, each named after its prefab.
			pooler.Pool.Add(new MultipleObjectPoolerObject { GameObjectToPool = prefab, PoolSize = 5 });
		}
		EnemySpawnManager spawnManager = spawner.AddComponent<EnemySpawnManager>();
		spawnManager.SpawnEffect = new GameObject("SpawnEffect");
		spawnManager.SpawnEffect.SetActive(false);
		spawnManager.TeleportSfx = new AudioClip { name = "Teleport" };

		new GameObject("InputManager").AddComponent<InputManager>();

		GUIManager gui = new GameObject("GUIManager").AddComponent<GUIManager>();
		gui.TransitionText = NewText("TransitionText");
		gui.PauseScreen = new GameObject("PauseScreen");
		// Program's "menu" command only acts while this screen is active.
		gui.PauseScreen.SetActive(false);
		gui.ChoiceCards = new List<ChoiceCard>();
		for (int i = 1; i <= 4; i++)
		{
			GameObject cardObject = new GameObject("ChoiceCard" + i);
			cardObject.AddComponent<Animator>();
			ChoiceCard card = cardObject.AddComponent<ChoiceCard>();
			card.CardTitle = NewText("CardTitle");
			card.CardImage = new GameObject("CardImage").AddComponent<Image>();
			card.CardEffects = NewText("CardEffects");
			card.CardDescription = NewText("CardDescription");
			// The cards stay hidden until a Loot event fills them in and activates them.
			cardObject.SetActive(false);
			gui.ChoiceCards.Add(card);
		}
		// Each card draws one of these items at random on its own, so one offer can repeat an
		// item. For example, the Cursed Axe card reads "-20 health, +10 attack strength".
		gui.LootItems = new List<LootInventoryItem>
		{
			new LootInventoryItem { ItemName = "Healing Herb", Description = "A bitter leaf that closes wounds.", HealthBonus = 30 },
			new LootInventoryItem { ItemName = "Sharp Sword", Description = "Cuts deeper.", AttackStrengthBonus = 5 },
			new LootInventoryItem { ItemName = "Light Boots", Description = "Run to the fight.", SpeedBonus = 0.5f },
			new LootInventoryItem { ItemName = "Cursed Axe", Description = "Strong, and it bites back.", AttackStrengthBonus = 10, HealthBonus = -20 },
			new LootInventoryItem { ItemName = "Heavy Armor", Description = "Hard to hurt, hard to move.", HealthBonus = 50, SpeedBonus = -0.25f },
		};
	}

	/// <summary>
	/// Adds Character, CharacterStats and CharacterBehaviour to the object, one of each, and
	/// returns the Character.
	/// </summary>
	static Character NewCharacter(GameObject gameObject, Character.CharacterTypes type, int health, int attackStrength, float speed)
	{
		Character character = gameObject.AddComponent<Character>();
		character.CharacterType = type;
		CharacterStats stats = gameObject.AddComponent<CharacterStats>();
		stats.Health = health;
		stats.AttackStrength = attackStrength;
		stats.Speed = speed;
		gameObject.AddComponent<CharacterBehaviour>();
		return character;
	}

	/// <summary>
	/// Each text gets its own object, and its text starts empty.
	/// </summary>
	static Text NewText(string name)
	{
		return new GameObject(name).AddComponent<Text>();
	}
}
