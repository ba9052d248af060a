using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.SmallestDungeon
{
	/// <summary>
	/// A hero's power: it hits every living enemy with the hero's attack strength
	/// </summary>
	public class CharacterHeroPower : MonoBehaviour
	{
		/// the last time the power was used
		protected float _lastHeroPowerTime=float.NegativeInfinity;

		public virtual void UseHeroPower()
		{
			// the power can't be used again before its cooldown has passed
			if ((Time.time-_lastHeroPowerTime)<GameManager.Instance.HeroPowerCooldownDuration)
			{
				return;
			}
			_lastHeroPowerTime=Time.time;
			int attackStrength=GetComponent<CharacterStats>().AttackStrength;
			// enemies that die leave the list, so we go through a copy
			foreach (Character enemy in LevelManager.Instance.Enemies.ToArray())
			{
				enemy.CharacterBehaviourComponent.TakeDamage(attackStrength);
			}
		}
	}
}
