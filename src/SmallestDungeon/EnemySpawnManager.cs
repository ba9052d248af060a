using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;

namespace MoreMountains.SmallestDungeon
{
	/// <summary>
	/// This class acts as the engine that will spawn enemies when asked to
	/// </summary>
	public class EnemySpawnManager : Singleton<EnemySpawnManager>, MMEventListener<RogueEvent>
	{		
		/// the effect to instantiate on spawn
		public GameObject SpawnEffect;
		/// the sfx to play when an enemy teleports in
		public AudioClip TeleportSfx;		

		/// the list of enemies who might spawn
		protected List<MultipleObjectPoolerObject> EnemyList;
		/// an object pooler from which we'll get our enemies
		protected MultipleObjectPooler _objectPooler;	
		/// the current character we're on in our spawn loop
		protected Character _character;
		/// the current character behaviour we're on in our spawn loop
		protected CharacterBehaviour _currentCharacterBehaviour;	
		/// the stats of the currently spawning character
		protected CharacterStats _characterStats;

		/// the delay between each enemy spawn
		public float DelayBetweenSpawns=0.2f;
		
		/// <summary>
		/// On start, we initialize our enemy spawn manager
		/// </summary>
		protected virtual void Start()
		{
			// The pooler has to be fetched before its Pool is copied below.
			Initialization();
			EnemyList=new List<MultipleObjectPoolerObject>();	
			MMDebug.DebugLogTime("list of enemies : ");	
			// The copy keeps the pooler's order, and that order decides which enemy each index
			// picks.
			foreach (var enemy in _objectPooler.Pool)
			{
				EnemyList.Add(enemy);
				MMDebug.DebugLogTime("enemy : "+enemy.GameObjectToPool);
			}
		}

		/// <summary>
		/// Gets components on the object
		/// </summary>
		protected virtual void Initialization()
		{
			// we grab our object pooler
			_objectPooler=this.gameObject.GetComponent<MultipleObjectPooler>();	
		}

		/// <summary>
		/// A method that spawns enemies on demand
		/// </summary>
		protected virtual IEnumerator SpawnEnemies()
		{
			MMDebug.DebugLogTime ("EnemySpawnManager spawn enemies");
			// if the pooler is null, we grab and initialize the component
			if (_objectPooler==null)
			{
				Initialization();
			}

			// if we don't have an object pooler, we do nothing and exit
			if (_objectPooler==null)
			{ yield break; }
			
			// we get the number of enemies to pool from our object pooler
			int numberOfEnemiesToPool=5;
			
			// Each pass spawns one enemy, so a wave is exactly numberOfEnemiesToPool enemies
			// unless the pooler runs dry.
			int i=1;
			while (i<=numberOfEnemiesToPool)
			{
				int levelNumber=PersistentSingleton<GameManager>.Instance.CurrentLevel;
				// The level is capped at 9, so Random.Range picks an index from 0 to 8 (the upper
				// bound is exclusive). EnemyList therefore needs at least min(level, 9) entries.
				// At level 1, only index 0 can come out, so early waves contain only the first
				// enemy type.
				if (levelNumber>9)
				{
					levelNumber=9;
				}
				int randomizedEnemyID=Random.Range(0,levelNumber);
				// pooled spawning
				GameObject newCharacter=_objectPooler.GetPooledGameObjectOfType (EnemyList[randomizedEnemyID].GameObjectToPool.name);

				// If the pooler has nothing to give, the coroutine ends early and EnemiesSpawned
				// is never raised for this wave.
				if (newCharacter==null)
				{ yield break; }

				MMDebug.DebugLogTime("spawn enemy : "+newCharacter);

				// we position our new enemy at a random point within the level bounds
				newCharacter.transform.position=LevelManager.Instance.RandomPointWithinBounds(); 
				Vector3 randomSize=Vector3.one;
				// The width scale is between 0.5 and 2, and the height is that width times 0.8 to
				// 1.2. For example, 1.5 width gives 1.2 to 1.8 height.
				randomSize.x=Random.Range (0.5f,2);
				randomSize.y=randomSize.x*Random.Range (0.8f,1.2f);
				newCharacter.transform.localScale=randomSize;

				// we apply various stats bonuses here
				_characterStats=newCharacter.GetComponent<CharacterStats>();
				// Health and Speed are added onto whatever the pooled object already holds, while
				// AttackStrength is overwritten. At level 3 that means +30 health, attack set to
				// 15, and +1.5 speed.
				_characterStats.Health+= PersistentSingleton<GameManager>.Instance.CurrentLevel*10;
				_characterStats.AttackStrength= PersistentSingleton<GameManager>.Instance.CurrentLevel*5;
				_characterStats.Speed+= PersistentSingleton<GameManager>.Instance.CurrentLevel / 2f;

				// we instantiate our spawn effect
				if (SpawnEffect!=null)
				{
					GameObject spawnEffect=Instantiate(SpawnEffect,newCharacter.transform.position,newCharacter.transform.rotation);
					// The effect takes this manager's scale, not the randomized scale of the
					// enemy.
					spawnEffect.transform.localScale=this.transform.localScale;
				}

				// we play a sound
				if (TeleportSfx!=null)
				{
					PersistentSingleton<SoundManager>.Instance.PlaySound(TeleportSfx,this.transform.position,true);
				}
				
				// we wait for a bit
				yield return new WaitForSeconds(DelayBetweenSpawns/2);
				
				// we get the enemy's character component and movement to stop him momentarily
				_character=newCharacter.GetComponent<Character>();
				// Movement and the forced target are reset before activation, so the enemy does
				// not start moving the moment it appears.
				_character.SetMovement(Vector2.zero);
				
				// we get our enemy's forced target and point it to 0 to avoid him walking on spawn
				_currentCharacterBehaviour=newCharacter.GetComponent<CharacterBehaviour>();
				_currentCharacterBehaviour.ForcedTarget=Vector3.zero;

				// we reactivate our enemy
				newCharacter.gameObject.SetActive(true);

				yield return new WaitForSeconds(DelayBetweenSpawns);
				i++;
			}
			// This is raised only after the whole loop completes. GameManager starts the fight
			// from it, and LevelManager rebuilds its enemy list from it.
			MMEventManager.TriggerEvent(new RogueEvent(RogueEvents.EnemiesSpawned)); 
		}

		/// <summary>
		/// OnMMEvent, we start spawning enemies when asked to
		/// </summary>
		/// <param name="eventType">Event type.</param>
		public void OnMMEvent(RogueEvent rogueEvent)
		{
			switch(rogueEvent.EventType)
			{
			case RogueEvents.SpawnEnemies:
				MMDebug.DebugLogTime ("caught event spawn enemies");
				StartCoroutine(SpawnEnemies());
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
