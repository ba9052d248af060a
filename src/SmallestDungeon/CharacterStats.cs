using UnityEngine;

namespace MoreMountains.SmallestDungeon
{
	/// <summary>
	/// The stats of a hero or an enemy
	/// </summary>
	public class CharacterStats : MonoBehaviour
	{
		/// the health left; at 0 or below the character dies
		public int Health;
		/// the health taken off an opponent by each hit
		public int AttackStrength;
		/// the distance walked per second
		public float Speed;
	}
}
