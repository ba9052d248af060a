using UnityEngine;

namespace MoreMountains.SmallestDungeon
{
	/// <summary>
	/// A hero or an enemy: what it is, and the movement it makes every frame
	/// </summary>
	public class Character : MonoBehaviour
	{
		public enum CharacterTypes { Player, Enemy }
		/// whether this character is a hero or an enemy
		public CharacterTypes CharacterType;
		/// whether this character is celebrating a victory
		public bool Celebrating;
		/// the behaviour on this character's object
		public CharacterBehaviour CharacterBehaviourComponent => GetComponent<CharacterBehaviour>();
		/// the hero power on this character's object, if any
		public CharacterHeroPower CharacterHeroPower => GetComponent<CharacterHeroPower>();

		/// the speed and direction this character moves at
		protected Vector2 _movement;

		public virtual void SetMovement(Vector2 movement)
		{
			_movement = movement;
		}

		/// <summary>
		/// Each frame we move by our current movement
		/// </summary>
		protected virtual void Update()
		{
			transform.position += (Vector3)_movement * Time.deltaTime;
		}
	}
}
