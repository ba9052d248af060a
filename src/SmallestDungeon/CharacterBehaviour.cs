using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using MoreMountains.Tools;

namespace MoreMountains.SmallestDungeon
{
	/// <summary>
	/// Makes a character fight the nearest living opponent during a fight, and walk to its forced target otherwise
	/// </summary>
	public class CharacterBehaviour : MonoBehaviour
	{
		/// outside a fight, the point this character walks to; zero makes it stand still
		public Vector3 ForcedTarget;
		/// how close an opponent must be to get hit
		public float AttackRange=1f;
		/// the time between two hits
		public float AttackInterval=1f;
		/// the health a potion gives back
		public int PotionHealth=30;

		/// the last time we hit an opponent
		protected float _lastAttackTime=float.NegativeInfinity;

		protected virtual void Update()
		{
			Character character=GetComponent<Character>();
			CharacterStats stats=GetComponent<CharacterStats>();
			if (GameManager.Instance.Status.CurrentState!=GameManager.GameStatus.FightInProgress)
			{
				character.SetMovement((ForcedTarget==Vector3.zero) ? Vector2.zero : MovementTowards(ForcedTarget, stats.Speed));
				return;
			}

			Character target=NearestOpponent(character);
			if (target==null)
			{
				character.SetMovement(Vector2.zero);
				return;
			}
			if (Vector3.Distance(transform.position, target.transform.position)>AttackRange)
			{
				character.SetMovement(MovementTowards(target.transform.position, stats.Speed));
				return;
			}
			character.SetMovement(Vector2.zero);
			if (Time.time-_lastAttackTime>=AttackInterval)
			{
				_lastAttackTime=Time.time;
				target.CharacterBehaviourComponent.TakeDamage(stats.AttackStrength);
			}
		}

		/// <summary>
		/// The movement that takes us to the destination at our speed, zero once we're there
		/// </summary>
		protected virtual Vector2 MovementTowards(Vector3 destination, float speed)
		{
			Vector3 direction=destination-transform.position;
			if (direction.magnitude<=speed*Time.deltaTime)
			{
				return Vector2.zero;
			}
			return direction.normalized*speed;
		}

		/// <summary>
		/// The nearest living enemy for a hero, the nearest living hero for an enemy
		/// </summary>
		protected virtual Character NearestOpponent(Character character)
		{
			List<Character> opponents=(character.CharacterType==Character.CharacterTypes.Player) ? LevelManager.Instance.Enemies : LevelManager.Instance.Players;
			return opponents.Where(opponent => opponent.gameObject.activeInHierarchy)
				.OrderBy(opponent => Vector3.Distance(transform.position, opponent.transform.position)).FirstOrDefault();
		}

		/// <summary>
		/// Takes the damage off our health, and dies at 0 or below
		/// </summary>
		public virtual void TakeDamage(int damage)
		{
			// an inactive character is dead already
			if (!gameObject.activeInHierarchy)
			{
				return;
			}
			CharacterStats stats=GetComponent<CharacterStats>();
			stats.Health-=damage;
			if (stats.Health<=0)
			{
				Die();
			}
		}

		protected virtual void Die()
		{
			Character character=GetComponent<Character>();
			// a dead enemy goes back to its pool; a dead hero is deactivated by the level manager
			if (character.CharacterType==Character.CharacterTypes.Enemy)
			{
				gameObject.SetActive(false);
			}
			MMEventManager.TriggerEvent(new CharacterDeadEvent(character));
		}

		public virtual void ConsumePotion()
		{
			GetComponent<CharacterStats>().Health+=PotionHealth;
		}
	}
}
