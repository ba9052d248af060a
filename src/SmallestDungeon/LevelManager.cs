using UnityEngine;
using System.Collections.Generic;
using MoreMountains.Tools;

namespace MoreMountains.SmallestDungeon
{
	/// <summary>
	/// A singleton that handles targets list and basic level info (pause, end of level, etc...).
	/// The enemy list gets updated on start if it's empty, so if you don't have any level markers or manager, it will still work as long as you have some enemy gameobjects.
	/// </summary>
	/// 
	public class LevelManager : Singleton<LevelManager>,MMEventListener<CharacterDeadEvent>, MMEventListener<RogueEvent>
	{
		/// the list of players
		public List<Character> Players;
		/// the list of enemies
		public List<Character> Enemies;
		/// the min and max bounds of the level selectable area
		public Bounds LevelBounds;
		/// the sound to play when using a potion
		public AudioClip PotionSfx;
		/// the cards the player might receive for consuming an enemy kill
		public List<ChoiceCard> LootChoices { get; set; }
		/// the current target fps
		public int TargetFPS=300;

		/// the last time we used a potion
		protected float _lastPotionTime;
		/// <summary>
		/// On Start, initializes lists and grabs the BoxCollider2D component, to define bounds.
		/// </summary>
		protected virtual void Start()
		{
			Initialization();
		}

		protected virtual void Initialization()
		{
			Application.targetFrameRate=TargetFPS;
			// The level bounds come from a BoxCollider2D on this object, which has to be present.
			LevelBounds=GetComponent<BoxCollider2D>().bounds;
			Enemies=new List<Character>();
			LootChoices=new List<ChoiceCard>();
			UpdateEnemyList();
		}

		protected virtual void Update()
		{
		}
				
		protected virtual void UpdateEnemyList()
		{
			Enemies.Clear();
			Character[] findComponents = FindObjectsOfType(typeof(Character)) as Character[];
			foreach (Character controller in findComponents)
			{
				// Only active enemies are counted. Pooled, inactive ones are skipped until they
				// are enabled.
				if ((controller!=null) && (controller.gameObject.activeInHierarchy) && (controller.CharacterType==Character.CharacterTypes.Enemy))
				{
					Enemies.Add(controller);
				}
			}
		}

		public virtual void RemoveEnemyFromList(Character enemy)
		{
			if (enemy==null)
			{
				return;
			}
			Enemies.Remove(enemy);
		}
		/// <summary>
		/// Triggered when a potion gets consumed, applies its effect to the active players.
		/// </summary>
		public virtual void ConsumePotion()
		{
			MMDebug.DebugLogTime ("LevelManager : consume potion ");
			// if not enough time has passed since we last used a potion, we do nothing and exit
			if ((Time.time-_lastPotionTime)<GUIManager.Instance.PotionCooldownTime)
			{
				return;
			}
			_lastPotionTime=Time.time;

			// we play the sfx
			if (PotionSfx!=null)
			{
				// The sound plays whenever the cooldown has passed, even with zero potions, and the
				// cooldown timer restarts each time it does.
				PersistentSingleton<SoundManager>.Instance.PlaySound(PotionSfx,this.transform.position,true);
			}

			if (PersistentSingleton<GameManager>.Instance.PotionsCount > 0)
			{
				// potion effect on characters
				foreach (Character player in Players)
				{
					// Only living (active) heroes get the potion effect, but one potion is spent
					// per use no matter how many are alive.
					if (player.gameObject.activeInHierarchy)
					{
						player.CharacterBehaviourComponent.ConsumePotion();
					}
				}

				PersistentSingleton<GameManager>.Instance.PotionsCount--;
				MMEventManager.TriggerEvent(new RogueEvent(RogueEvents.PotionConsumed));
			}		
		}

		public virtual void ActivateHeroPower(int characterID)
		{
			MMDebug.DebugLogTime ("LevelManager : activate hero power "+characterID);
			// Players[characterID] must exist, so characterID has to be below Players.Count.
			if (
				(Players[characterID].gameObject.activeInHierarchy) && (Players[characterID].CharacterHeroPower!=null)
				)
			{
				Players[characterID].CharacterHeroPower.UseHeroPower();
			}

		}


		/// <summary>
		/// When we receive a character dead event, we grab its character component and disable it.
		/// </summary>
		public void OnMMEvent(CharacterDeadEvent characterDeadEvent)
		{
			MMDebug.DebugLogTime ("catch character dead event in level manager");
			if (characterDeadEvent.DeadCharacter!=null)
			{
				if (characterDeadEvent.DeadCharacter.CharacterType==Character.CharacterTypes.Enemy)
				{
					RemoveEnemyFromList(characterDeadEvent.DeadCharacter);
				}
				if (characterDeadEvent.DeadCharacter.CharacterType==Character.CharacterTypes.Player)
				{
					KillPlayer(characterDeadEvent.DeadCharacter);
				}
			}
			// This check runs after every death event, including a player's death or a null
			// character.
			if (Enemies.Count==0)
			{
				MMEventManager.TriggerEvent(new RogueEvent(RogueEvents.AllEnemiesAreDead)); 
			}

			if ((characterDeadEvent.DeadCharacter!=null) && (characterDeadEvent.DeadCharacter.CharacterType==Character.CharacterTypes.Player))
			{
				bool allPlayersAreDead=true;
				foreach (Character player in Players)
				{
					// Dead players are deactivated by KillPlayer, so "inactive" is what counts as
					// dead here.
					if (player.gameObject.activeInHierarchy)
					{
						allPlayersAreDead=false;
					}
				}
				if (allPlayersAreDead)
				{
					MMEventManager.TriggerEvent(new RogueEvent(RogueEvents.AllPlayersAreDead));
				}
			}
		}

		public virtual void KillPlayer(Character character)
		{
			character.gameObject.SetActive(false);
		}
		/// <summary>
		/// Used to randomize one or more characters targets, usually on pause.
		/// </summary>
		/// <param name="list">List.</param>
		public virtual void RandomizeTargets(List<Character> list)
		{
			MMDebug.DebugLogTime ("randomize targets");
			foreach (Character character in list)
			{
				character.GetComponent<CharacterBehaviour>().ForcedTarget=RandomPointWithinBounds();
			}
		}
		public virtual void StopCharacters(List<Character> List)
		{
			foreach (Character character in List)
			{
				// Setting the forced target to the character's current position makes it stand
				// still.
				character.GetComponent<CharacterBehaviour>().ForcedTarget=character.transform.position ;
			}
		}
		
		public virtual Vector3 RandomPointWithinBounds()
		{
			// The z coordinate is always 0, and x and y are drawn within the level bounds.
			Vector3 randomPoint=new Vector3(Random.Range(LevelBounds.min.x , LevelBounds.max.x), Random.Range(LevelBounds.min.y , LevelBounds.max.y), 0);
			MMDebug.DebugLogTime ("random point : "+randomPoint);
			return randomPoint;
		}
		#region events
		/// <summary>
		/// When enemies have spawned, we update our enemy list
		/// </summary>
		public void OnMMEvent(RogueEvent rogueEvent)
		{
			MMDebug.DebugLogTime (rogueEvent.EventType.ToString()+"----------------------------------------------------------");
			switch(rogueEvent.EventType)
			{
			case RogueEvents.EnemiesSpawned:
				MMDebug.DebugLogTime ("enemies spawned : we update our list");
				// The list is rebuilt only when a wave has finished spawning. Enemies activated at
				// any other time are not counted until the next rebuild.
				UpdateEnemyList(); 
				break;
			}
		}


		/// <summary>
		/// OnEnable, we start listening to RogueEvent and CharacterDeadEvent events
		/// </summary>
		private void OnEnable()
		{
			EventRegister.MMEventStartListening<RogueEvent>(this); 
			EventRegister.MMEventStartListening<CharacterDeadEvent>(this); 
		}

		/// <summary>
		/// OnDisable, we stop listening to RogueEvent and CharacterDeadEvent events
		/// </summary>
		private void OnDisable()
		{
			EventRegister.MMEventStopListening<RogueEvent>(this); 
			EventRegister.MMEventStopListening<CharacterDeadEvent>(this); 
		}
		#endregion
	}
}
