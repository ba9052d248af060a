using UnityEngine;
using System.Collections.Generic;
using MoreMountains.InventoryEngine;

namespace MoreMountains.SmallestDungeon
{
	/// <summary>
	/// An item a loot card offers: using it adds its bonuses, or takes off its maluses, to every living hero's stats
	/// </summary>
	public class LootInventoryItem : InventoryItem
	{
		/// the text shown on the card under the effects
		public string Description;
		/// the image shown on the card, a blank placeholder
		public Sprite Icon=new Sprite { name="Blank" };
		/// the health added to each hero, a malus when negative
		public int HealthBonus;
		/// the attack strength added to each hero, a malus when negative
		public int AttackStrengthBonus;
		/// the speed added to each hero, a malus when negative
		public float SpeedBonus;

		public override bool Use()
		{
			foreach (Character player in LevelManager.Instance.Players)
			{
				if (player.gameObject.activeInHierarchy)
				{
					CharacterStats stats=player.GetComponent<CharacterStats>();
					stats.Health+=HealthBonus;
					stats.AttackStrength+=AttackStrengthBonus;
					stats.Speed+=SpeedBonus;
				}
			}
			return true;
		}

		/// <summary>
		/// The effects shown on a card, for example "+20 health, -0.5 speed"
		/// </summary>
		public virtual string Effects()
		{
			List<string> effects=new List<string>();
			if (HealthBonus!=0) { effects.Add(HealthBonus.ToString("+0;-0")+" health"); }
			if (AttackStrengthBonus!=0) { effects.Add(AttackStrengthBonus.ToString("+0;-0")+" attack strength"); }
			if (SpeedBonus!=0) { effects.Add(SpeedBonus.ToString("+0.##;-0.##")+" speed"); }
			return string.Join(", ",effects);
		}
	}
}
