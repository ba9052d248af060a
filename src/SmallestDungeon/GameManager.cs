using UnityEngine;
using System.Collections;
using MoreMountains.Tools;

namespace MoreMountains.SmallestDungeon
{
	/// <summary>
	/// A singleton that represents the game manager (controls points, lives and time scale)
	/// </summary>
	public class GameManager : PersistentSingleton<GameManager>, MMEventListener<RogueEvent>
	{
		/// the status of the game manager
		public enum GameStatus{ Paused, PreFight, FightInProgress, PostFight, Loot, Lootable, RestartFight, GameOver, LifeLost } // la liste des status possibles pour le jeu
		/// the cooldown duration of hero powers
		public float HeroPowerCooldownDuration=1f;
		/// the cooldown duration of potions
		public float PotionCooldownDuration=1f;
		/// the current game level
		public int CurrentLevel=1;
		/// the ammount of gold persistently available
		public int GoldCount;
		/// the ammount of potions persistently available
		public int PotionsCount;
		/// the current time scale
		public float TimeScale;
		/// the current player status
		public StateMachine<GameStatus> Status;
		/// <summary>
		/// This is cleared at the end of PostFight and set by the first ChoiceCard chosen, so only
		/// one card can be taken per victory.
		/// </summary>
		public bool LootChosen{ get; set;}
		protected float _savedTimeScale;
		/// the camera shaker on the main camera
		protected CameraShaker _cameraShaker;

		/// <summary>
		/// On Start, we initialize the game manager.
		/// </summary>
		protected virtual void Start()
		{
			Initialization();
		}

		protected virtual void Initialization()
		{
			Status=new StateMachine<GameStatus>("GameManager",true);
			// Raising PreFight here starts the whole cycle: PreFight, SpawnEnemies,
			// EnemiesSpawned, Fight, and so on. Because this object receives its own event, it
			// must already be listening (OnEnable runs before Start).
			MMEventManager.TriggerEvent(new RogueEvent(RogueEvents.PreFight));  
			_cameraShaker=Camera.main.GetComponent<CameraShaker>();
		}

		protected virtual IEnumerator PreFight()
		{
			Status.ChangeState(GameStatus.PreFight);
			yield return new WaitForSeconds(1);
			MMEventManager.TriggerEvent(new RogueEvent(RogueEvents.SpawnEnemies));  
		}

		protected virtual IEnumerator Fight()
		{
			yield return new WaitForSeconds(1);
			StartCoroutine(GUIManager.Instance.ShowTransition("FIGHT"));

			yield return new WaitForSeconds(2);  
			// we announce the start of the fight
			MMEventManager.TriggerEvent(new RogueEvent(RogueEvents.Fight));
			// FightInProgress is entered only after the "FIGHT" transition. Until then the state
			// stays PreFight, where input still works.
			Status.ChangeState(GameStatus.FightInProgress); 
			yield return null;
		}

		protected virtual IEnumerator PostFight()
		{
			MMDebug.DebugLogTime("Game Manager All Enemies Are Dead");
			// we announce the end of the fight
			MMEventManager.TriggerEvent(new RogueEvent(RogueEvents.PostFight)); 
			Status.ChangeState(GameStatus.PostFight);
			// The heroes are sent to random points for a second, then stopped in place, then made
			// to celebrate for two seconds.
			LevelManager.Instance.RandomizeTargets(LevelManager.Instance.Players);
			yield return new WaitForSeconds(1);

			//victory animation
			LevelManager.Instance.StopCharacters(LevelManager.Instance.Players);
			foreach (Character player in LevelManager.Instance.Players)
			{
				player.Celebrating=true;
			}
			yield return new WaitForSeconds(2);
			foreach (Character player in LevelManager.Instance.Players)
			{
				player.Celebrating=false;
			}
			
			// This is reset before the Loot event, so the cards shown for this victory can be
			// chosen.
			LootChosen=false;
			MMEventManager.TriggerEvent(new RogueEvent(RogueEvents.Loot));  
		}

		protected virtual IEnumerator Loot()
		{
			Status.ChangeState(GameStatus.Loot);
			yield return new WaitForSeconds(1);
			// The level goes up one second after Loot starts. The next wave's stat bonuses and
			// enemy pool use the new value.
			CurrentLevel++;
		}

		protected virtual IEnumerator Lootable()
		{
			// Choosing a card is accepted only in this state. It is entered only when some other
			// code raises RogueEvents.Lootable.
			Status.ChangeState(GameStatus.Lootable);
			yield return null ;
		}

		protected virtual IEnumerator RestartFight()
		{
			yield return new WaitForSeconds(0.5f);
			MMEventManager.TriggerEvent(new RogueEvent(RogueEvents.RestartFight));
			Status.ChangeState(GameStatus.RestartFight);
			// The cards are cleared between the RestartFight event and PreFight, so the next loot
			// screen starts with none.
			GUIManager.Instance.ClearChoiceCards();
			yield return new WaitForSeconds(0.5f);
			MMEventManager.TriggerEvent(new RogueEvent(RogueEvents.PreFight));  
		}

		/// <summary>
		/// Coroutine that handles defeat, disables the player character, etc
		/// </summary>
		protected virtual IEnumerator GameOver()
		{
			MMDebug.DebugLogTime("Game Manager All Players Are Dead");
			Status.ChangeState(GameStatus.GameOver);
			MMEventManager.TriggerEvent(new RogueEvent(RogueEvents.GameOver));  
			//gameover animation
			LevelManager.Instance.RandomizeTargets(LevelManager.Instance.Enemies);
			
			yield return new WaitForSeconds(1);

			//celebrating animation
			LevelManager.Instance.StopCharacters(LevelManager.Instance.Enemies);
			foreach (Character enemy in LevelManager.Instance.Enemies)
			{
				enemy.Celebrating=true;
			}
			yield return new WaitForSeconds(2);
			foreach (Character enemy in LevelManager.Instance.Enemies)
			{
				enemy.Celebrating=false;
			}


			// loads the game over screen
			StartCoroutine(LoadGameOverScreen());
			yield return null ;
		}

		/// <summary>
		/// Destroys the object.
		/// </summary>
		public virtual void DestroyGameManager()
		{
			Destroy(this.gameObject);
		}
		
		public virtual void SetTimeScale(float newTimeScale)
		{
			// Only one previous value is kept, so two calls in a row lose the first saved scale.
			_savedTimeScale=Time.timeScale;
			Time.timeScale=newTimeScale;
		}
		
		public virtual void ResetTimeScale()
		{
			Time.timeScale=_savedTimeScale;
		}

		/// <summary>
		/// Pauses the game.
		/// </summary>
		public virtual void Pause()
		{
			// Pause works as a toggle: a time scale of 0 is treated as paused, and the next press
			// unpauses.
			if (Time.timeScale>0.0f)
			{
				SetTimeScale(0.0f);
				MMDebug.DebugLogTime("pause");
				Status.ChangeState(GameStatus.Paused);
				// we display the pause screen
				GUIManager.Instance.SetPause(true);
			}
			else
			{
				UnPause();
			}
		}

		/// <summary>
		/// Unpauses the game if it was paused.
		/// </summary>
		public virtual void UnPause()
		{
			ResetTimeScale();
			// Unpausing always returns to FightInProgress, whatever the state was before the
			// pause.
			Status.ChangeState(GameStatus.FightInProgress);
			GUIManager.Instance.SetPause(false);
		}
		
		public virtual void BackToMenu()
		{	
			// The time scale is restored before leaving the scene. The manager is persistent and
			// is destroyed here, so a new one starts fresh on the next run.
			UnPause();
			LoadingSceneManager.LoadScene("StartScreen");
			DestroyGameManager();
		}
		/// <summary>
		/// Waits a few seconds, then loads the game over screen.
		/// </summary>
		protected virtual IEnumerator LoadGameOverScreen()
		{	
			yield return new WaitForSeconds(6);
			LoadingSceneManager.LoadScene("GameOver");
		}

		/// <summary>
		/// Shakes the camera with the specified intensity and duration.
		/// </summary>
		/// <param name="duration">Shake duration.</param>
		/// <param name="magnitude">Shake intensity.</param>
		public virtual void CameraShake(float duration,float magnitude)
		{
			StartCoroutine(_cameraShaker.Shake(duration,magnitude));
		}

		/// <summary>
		/// OnMMEvent, we start the coroutine matching the game phase that was announced
		/// </summary>
		/// <param name="eventType">Event type.</param>
		public void OnMMEvent(RogueEvent rogueEvent)
		{
			switch(rogueEvent.EventType)
			{
			case RogueEvents.PreFight:
				StartCoroutine (PreFight());
				break;
			case RogueEvents.AllEnemiesAreDead:
				StartCoroutine(PostFight());
				break;
			case RogueEvents.AllPlayersAreDead:
				StartCoroutine(GameOver());
				break;
			case RogueEvents.EnemiesSpawned:
				StartCoroutine (Fight());
				break;
			case RogueEvents.Loot:
				StartCoroutine (Loot());
				break;
			case RogueEvents.Lootable:
				StartCoroutine (Lootable());
				break;
			case RogueEvents.LootComplete:
				StartCoroutine (RestartFight());
				break;
			}
		}

		/// <summary>
		/// OnEnable, we start listening to our MMGameEvents.
		/// </summary>
		protected virtual void OnEnable()
		{
			EventRegister.MMEventStartListening<RogueEvent>(this); 
		}
		
		/// <summary>
		/// OnDisable, we stop listening to our MMGameEvents.
		/// </summary>
		protected virtual void OnDisable()
		{
			EventRegister.MMEventStopListening<RogueEvent>(this); 
		}

	}
}
