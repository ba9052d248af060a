/*
 * Plays the game headlessly. Before each test the constructor captures console output and rebuilds
 * the scene. Each test then steps the engine in fixed 0.02-second frames until a condition holds
 * or a set time passes, pressing buttons or setting axes in between. Assertions read the
 * GameManager and LevelManager singletons, and count sounds and events in the captured log text.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.SmallestDungeon;
using Xunit;

// the engine stand-in is one static world, which each test builds anew
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// One test for each thing the game does, through the scene that play/ builds, then the rules those rest on.
public class GameTests
{
	/// <summary>
	/// Receives everything the game writes to Console. Tests count a marker such as "[sound]
	/// Teleport" by splitting the text on it: the number of pieces minus one is the number of
	/// occurrences.
	/// </summary>
	readonly StringWriter _log = new StringWriter();

	/// <summary>
	/// xUnit builds a new instance for every test, so this runs before each one. Output is
	/// redirected before Build so that anything the scene writes while building is captured too.
	/// </summary>
	public GameTests()
	{
		Console.SetOut(_log);
		Scene.Build();
	}

	static GameManager Game => GameManager.Instance;
	static LevelManager Level => LevelManager.Instance;
	static GameManager.GameStatus State => Game.Status.CurrentState;
	/// <summary>
	/// Returns the healths in list order, so two calls can be compared element by element.
	/// </summary>
	static int[] Healths(System.Collections.Generic.List<Character> characters) => characters.Select(c => c.GetComponent<CharacterStats>().Health).ToArray();

	/// <summary>
	/// Runs fifty frames per game second, so Run(1.5f) steps 75 frames.
	/// </summary>
	static void Run(float seconds)
	{
		for (int frame = 0; frame < seconds * 50; frame++) Engine.Step(0.02f);
	}

	/// <summary>
	/// The frame == 0 clause skips the first check, so at least one frame is stepped even when the
	/// condition already holds. With the default 60 seconds, the test fails before step 3001.
	/// </summary>
	static void RunUntil(Func<bool> condition, float maxSeconds = 60)
	{
		for (int frame = 0; frame == 0 || !condition(); frame++)
		{
			Assert.True(frame < maxSeconds * 50, "timed out");
			Engine.Step(0.02f);
		}
	}

	/// <summary>
	/// Stepping once after the press lets the game read the button within that frame.
	/// </summary>
	static void Press(string button)
	{
		Input.PressButton(button);
		Engine.Step(0.02f);
	}

	[Fact]
	public void AFightStartsWithFiveEnemiesRaisedForTheLevel()
	{
		// The "FIGHT" text may be gone by the time the state changes, so |= latches it once seen.
		bool fightShown = false;
		RunUntil(() => (fightShown |= GUIManager.Instance.TransitionText.text == "FIGHT") && State == GameManager.GameStatus.FightInProgress);
		Assert.Equal(5, Level.Enemies.Count);
		Bounds bounds = Level.LevelBounds;
		foreach (Character enemy in Level.Enemies)
		{
			CharacterStats stats = enemy.GetComponent<CharacterStats>();
			// Speed is rounded to two places so that float error cannot break the match with 1.1f.
			Assert.Equal(("Enemy1", 25, 5, 1.1f), (enemy.name, stats.Health, stats.AttackStrength, (float)Math.Round(stats.Speed, 2)));
			Assert.InRange(enemy.transform.position.x, bounds.min.x, bounds.max.x);
			Assert.InRange(enemy.transform.localScale.x, 0.5f, 2f);
		}
		// Five teleport sounds, one for each enemy raised.
		Assert.Equal(5, _log.ToString().Split("[sound] Teleport").Length - 1);
	}

	[Fact]
	public void OutsideAFightCharactersStandAndInItTheyWalkAndHit()
	{
		RunUntil(() => Level.Enemies.Count == 5);
		Character[] wave = Level.Enemies.ToArray();
		Character[] everyone = Level.Players.Concat(wave).ToArray();
		Vector3[] start = everyone.Select(character => character.transform.position).ToArray();
		// No fight has started yet, so one second later every position must be unchanged.
		Run(1);
		Assert.Equal(start, everyone.Select(character => character.transform.position));
		// Waits until at least one enemy has died and at least one hero has taken a hit.
		RunUntil(() => Level.Enemies.Count < 5 && Healths(Level.Players).Any(health => health < 100));
		Assert.NotEqual(start, everyone.Select(character => character.transform.position));
		// The dead enemy is the one from the first wave that has left the live list.
		Character dead = wave.Except(Level.Enemies).First();
		Assert.False(dead.gameObject.activeSelf);
		Assert.True(dead.GetComponent<CharacterStats>().Health <= 0);
	}

	[Fact]
	public void AVictoryCelebratesThenRaisesTheLevel()
	{
		RunUntil(() => State == GameManager.GameStatus.PostFight);
		Assert.Empty(Level.Enemies);
		Assert.All(Level.Players, hero => Assert.NotEqual(Vector3.zero, hero.CharacterBehaviourComponent.ForcedTarget));
		Run(1.5f);
		Assert.All(Level.Players, hero => Assert.True(hero.Celebrating));
		RunUntil(() => State == GameManager.GameStatus.Loot);
		Run(1.1f);
		Assert.Equal(2, Game.CurrentLevel);
	}

	[Fact]
	public void AfterAVictoryAPickedCardIsAppliedAndTheNextWaveComes()
	{
		RunUntil(() => State == GameManager.GameStatus.Lootable);
		Assert.Equal(4, Level.LootChoices.Count);
		Assert.All(Level.LootChoices, card => Assert.Equal((true, card.LootItem.ItemName, ((LootInventoryItem)card.LootItem).Effects()), (card.gameObject.activeSelf, card.CardTitle.text, card.CardEffects.text)));
		LootInventoryItem item = (LootInventoryItem)Level.LootChoices[1].LootItem;
		CharacterStats stats = Level.Players[0].GetComponent<CharacterStats>();
		(int, int, float) before = (stats.Health, stats.AttackStrength, stats.Speed);
		// Hero2 picks the second card (index 1); its bonuses are checked on the first hero's
		// stats.
		Press("Hero2");
		Assert.Equal((before.Item1 + item.HealthBonus, before.Item2 + item.AttackStrengthBonus, before.Item3 + item.SpeedBonus), (stats.Health, stats.AttackStrength, stats.Speed));
		RunUntil(() => Level.Enemies.Count == 5);
		Assert.Empty(Level.LootChoices);
		// At level 2 the weakest enemy hits for 10, against 5 at level 1.
		Assert.Equal((2, 5, 10), (Game.CurrentLevel, Level.Enemies.Count, Level.Enemies.Min(enemy => enemy.GetComponent<CharacterStats>().AttackStrength)));
	}

	[Fact]
	public void ASecondPickForTheSameVictoryChangesNothing()
	{
		RunUntil(() => State == GameManager.GameStatus.Lootable);
		Press("Hero1");
		int[] after = Healths(Level.Players);
		// The second card now carries a health bonus, so a second pick that was applied would show
		// up as a health change.
		Level.LootChoices[1].LootItem = new LootInventoryItem { HealthBonus = 1 };
		Press("Hero2");
		Assert.Equal(after, Healths(Level.Players));
	}

	[Fact]
	public void WhenTheLastHeroDiesGameOverIsLoaded()
	{
		RunUntil(() => State == GameManager.GameStatus.FightInProgress);
		// At 1 health, the next hit kills each hero.
		foreach (Character hero in Level.Players) hero.GetComponent<CharacterStats>().Health = 1;
		RunUntil(() => State == GameManager.GameStatus.GameOver);
		Assert.All(Level.Players, hero => Assert.False(hero.gameObject.activeSelf));
		float defeat = Time.time;
		RunUntil(() => Engine.LoadedScene != null);
		Assert.Equal("GameOver", Engine.LoadedScene);
		// The GameOver scene loads no earlier than six game seconds after the defeat.
		Assert.True(Time.time - defeat >= 6);
	}

	[Fact]
	public void AHeroPowerHitsEveryLivingEnemy()
	{
		RunUntil(() => Level.Enemies.Count == 5);
		Character weak = Level.Enemies[0];
		// Five health is below the power's 10 damage, so this enemy dies and leaves the list. That
		// is why the first health is skipped in the comparison below.
		weak.GetComponent<CharacterStats>().Health = 5;
		int[] before = Healths(Level.Enemies);
		Press("Hero1");
		Assert.False(weak.gameObject.activeSelf);
		Assert.Equal(before.Skip(1).Select(health => health - 10), Healths(Level.Enemies));
	}

	[Fact]
	public void APowerWorksOnlyForALivingHeroOutsideItsCooldown()
	{
		RunUntil(() => Level.Enemies.Count == 5);
		// The first press uses the power. The second falls within its cooldown, and Hero2 is dead,
		// so enemy health must stay at this snapshot.
		Press("Hero1");
		int[] before = Healths(Level.Enemies);
		Press("Hero1");
		Level.KillPlayer(Level.Players[1]);
		Press("Hero2");
		Assert.Equal(before, Healths(Level.Enemies));
		// Once the cooldown has run, Hero1's power takes 10 from every enemy.
		Run(Game.HeroPowerCooldownDuration);
		Press("Hero1");
		Assert.Equal(before.Select(health => health - 10), Healths(Level.Enemies));
	}

	[Fact]
	public void APotionHealsTheLivingHeroesAndIsSpent()
	{
		RunUntil(() => Level.Enemies.Count == 5);
		// The fourth hero is dead, so the potion adds 30 only to the three living heroes (100 to
		// 130).
		Level.KillPlayer(Level.Players[3]);
		Press("Potion");
		Assert.Equal(new[] { 130, 130, 130, 100 }, Healths(Level.Players));
		Assert.Equal(2, Game.PotionsCount);
		Assert.Contains("[sound] Potion", _log.ToString());
		Assert.Contains("PotionConsumed", _log.ToString());
	}

	[Fact]
	public void APotionWaitsForItsCooldownAndNeedsOneLeft()
	{
		RunUntil(() => Level.Enemies.Count == 5);
		// Holding the axis uses a potion at once, then one per cooldown: 2→1 (130), then 1→0
		// (160), then no further heal.
		Game.PotionsCount = 2;
		Input.SetAxis("PotionAxis", 1);
		Run(Game.PotionCooldownDuration / 2);
		Assert.Equal((1, 130), (Game.PotionsCount, Healths(Level.Players)[0]));
		Run(Game.PotionCooldownDuration);
		Assert.Equal((0, 160), (Game.PotionsCount, Healths(Level.Players)[0]));
		int sounds = _log.ToString().Split("[sound] Potion").Length;
		Run(Game.PotionCooldownDuration * 1.5f);
		Assert.Equal((0, 160), (Game.PotionsCount, Healths(Level.Players)[0]));
		// with none left the sound still plays, but once a cooldown, not every frame the axis is held
		Assert.InRange(_log.ToString().Split("[sound] Potion").Length - sounds, 1, 2);
	}

	[Fact]
	public void PauseStopsTimeAndShowsThePauseScreenUntilPressedAgain()
	{
		RunUntil(() => State == GameManager.GameStatus.FightInProgress);
		Press("Pause");
		float pausedAt = Time.time;
		Run(1);
		// With timeScale at 0, Time.time stays where the pause left it.
		Assert.Equal((0f, GameManager.GameStatus.Paused, true, pausedAt), (Time.timeScale, State, GUIManager.Instance.PauseScreen.activeSelf, Time.time));
		Press("Pause");
		Assert.Equal((1f, GameManager.GameStatus.FightInProgress, false), (Time.timeScale, State, GUIManager.Instance.PauseScreen.activeSelf));
	}

	[Fact]
	public void BackToMenuUnpausesLoadsTheStartScreenAndDestroysTheGameManager()
	{
		Run(0.1f);
		GameManager game = Game;
		Press("Pause");
		game.BackToMenu();
		Assert.Equal((1f, "StartScreen"), (Time.timeScale, Engine.LoadedScene));
		// Unity's overloaded == reports a destroyed object as null.
		Assert.True(game == null);
	}

	[Fact]
	public void CameraShakeMovesTheCameraThenPutsItBack()
	{
		Run(0.1f);
		Transform camera = Camera.main.transform;
		Vector3 before = camera.position;
		Game.CameraShake(0.5f, 1);
		Assert.NotEqual(before, camera.position);
		// After 0.6 seconds the camera must be back at its exact starting position.
		Run(0.6f);
		Assert.Equal(before, camera.position);
	}

	[Fact]
	public void TheMusicPlaysIn2DLoopingAsSet()
	{
		Run(0.1f);
		AudioSource source = BackgroundMusic.Instance.GetComponent<AudioSource>();
		// A spatialBlend of 0 makes the source fully 2D.
		Assert.Equal((true, true, 0f, "BackgroundMusic"), (source.isPlaying, source.loop, source.spatialBlend, source.clip.name));
	}

	[Fact]
	public void DepthFollowsTheHeightOfHeroesAndEnemies()
	{
		RunUntil(() => Level.Enemies.Count == 5);
		Level.Players[0].transform.position = new Vector3(0, -2.5f, 0);
		Level.Enemies[0].transform.position = new Vector3(0, -2.5f, 0);
		Engine.Step(0.02f);
		// At y = -2.5, both the sprite and the mesh renderer get sorting order 250.
		Assert.Equal(250, Level.Players[0].GetComponent<SpriteRenderer>().sortingOrder);
		Assert.Equal(250, Level.Enemies[0].GetComponent<MeshRenderer>().sortingOrder);
	}

	[Fact]
	public void APoolThatRunsDryEndsTheWaveWithoutEnemiesSpawned()
	{
		// With three objects in the pool, a wave of five cannot fill. The fight never starts, yet
		// three enemy characters exist in the scene.
		EnemySpawnManager.Instance.GetComponent<MultipleObjectPooler>().Pool[0].PoolSize = 3;
		Run(8);
		Assert.Equal(GameManager.GameStatus.PreFight, State);
		Assert.Empty(Level.Enemies);
		Assert.Equal(3, UnityEngine.Object.FindObjectsOfType(typeof(Character)).Count(c => ((Character)c).CharacterType == Character.CharacterTypes.Enemy));
	}
}
