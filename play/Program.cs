// Starts the game: builds the scene and runs its frames in real time, takes each line typed as a button
// press, and prints once a second what the screen shows, until another scene loads.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;
using MoreMountains.SmallestDungeon;

public static class Program
{
	/// <summary>
	/// Reads typed lines on a background thread and runs the frame loop on this one, handing lines
	/// over through a concurrent queue. The loop stops on "quit" or once Engine.LoadedScene is set,
	/// which happens when a scene load runs during a frame.
	/// </summary>
	public static void Main()
	{
		Console.WriteLine("Type Hero1..Hero4, Potion or Pause and Enter to press that button; menu clicks the pause screen's menu button; quit stops.");
		Scene.Build();
		ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
		// Console.ReadLine blocks, so reading happens on a separate thread and frames keep running
		// between key presses. IsBackground lets the process exit when Main returns, even if that
		// thread is still waiting for input.
		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null) lines.Enqueue(line.Trim());
			// ReadLine returns null at end of input, for example when piped input runs out, and
			// queuing "quit" then stops the loop.
			lines.Enqueue("quit");
		}) { IsBackground = true }.Start();

		Stopwatch clock = Stopwatch.StartNew();
		double lastFrame = 0, lastPrint = 0;
		while (Engine.LoadedScene == null)
		{
			while (lines.TryDequeue(out string line))
			{
				if (line == "quit") return;
				// A pressed button is only read as down during the next Engine.Step, since
				// Input.NextFrame moves the pressed set into the down set.
				if (line != "menu") Input.PressButton(line);
				else if (GUIManager.Instance.PauseScreen.activeSelf) GameManager.Instance.BackToMenu();
				else Console.WriteLine("The menu button is on the pause screen: type Pause first.");
			}
			double now = clock.Elapsed.TotalSeconds;
			// The frame time is the real time since the last step. For example, a 15 ms sleep plus
			// the frame's own work gives about 0.016 seconds, scaled inside Step by
			// Time.timeScale.
			Engine.Step((float)(now - lastFrame));
			lastFrame = now;
			// Printing is skipped once a scene has loaded, because the load destroys the scene's
			// objects that Screen reads.
			if (now - lastPrint >= 1 && Engine.LoadedScene == null)
			{
				lastPrint = now;
				Console.WriteLine(Screen());
			}
			// The sleep limits the loop to roughly 60 frames a second.
			Thread.Sleep(15);
		}
		Console.WriteLine("Scene " + Engine.LoadedScene + " loaded: the game ends here.");
	}

	/// What the screen shows: state, level, potions, heroes, enemies, texts and cards.
	static string Screen()
	{
		GameManager game = GameManager.Instance;
		LevelManager level = LevelManager.Instance;
		GUIManager gui = GUIManager.Instance;
		// Dead heroes are inactive, so they print as "dead" and their stats are not shown.
		string heroes = string.Join(", ", level.Players.Select(hero => (hero.name, stats: hero.GetComponent<CharacterStats>(), alive: hero.gameObject.activeInHierarchy))
			.Select(hero => hero.name + " " + (hero.alive ? $"{hero.stats.Health}hp {hero.stats.AttackStrength}atk {hero.stats.Speed:0.0}spd" : "dead")));
		// FindObjectsOfType only looks at active objects. Inactive pooled copies, the prefabs and
		// dead enemies are left out, so only living enemies are listed.
		int[] enemies = UnityEngine.Object.FindObjectsOfType(typeof(Character)).Cast<Character>()
			.Where(character => character.CharacterType == Character.CharacterTypes.Enemy).Select(enemy => enemy.GetComponent<CharacterStats>().Health).ToArray();
		string screen = $"== {game.Status.CurrentState} | level {game.CurrentLevel} | potions {game.PotionsCount} | {heroes} | enemies alive: {enemies.Length} {string.Join(" ", enemies.Select(health => health + "hp"))}";
		// The text is empty when no transition is showing.
		if (gui.TransitionText.text != "") screen += " | " + gui.TransitionText.text;
		if (gui.PauseScreen.activeSelf) screen += " | PAUSED: Pause resumes, menu goes back to the menu";
		for (int i = 0; i < level.LootChoices.Count; i++)
		{
			// Card index 0 prints as "card 1 (Hero1)", pairing each card with the hero button of
			// the same number.
			screen += $"\n   card {i + 1} (Hero{i + 1}): {level.LootChoices[i].CardTitle.text}: {level.LootChoices[i].CardEffects.text}";
		}
		return screen;
	}
}
