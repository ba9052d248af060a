using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using MoreMountains.Tools;
using MoreMountains.InventoryEngine;

namespace MoreMountains.SmallestDungeon
{	
	/// <summary>
	/// Card allowing us to choose an item bonus or malus when winning a fight
	/// </summary>
	public class ChoiceCard : MonoBehaviour 
	{
		/// the text displayed as the too card title
		public Text CardTitle;
		/// the sprite of the item in this choice card
		public Image CardImage;
		/// the list of effects this card item will have on character stats
		public Text CardEffects;
		/// the text displayed in the description field
		public Text CardDescription;

		/// the item associated to this loot choice card
		public InventoryItem LootItem ;

		/// <summary>
		/// Event to call when the lootitem gets chosen, it gets the loot card lootitem, invokes the required event, and play the required anmations
		/// </summary>
		public virtual void ChooseLoot()
		{
			// if we aren't chosen already and if the game manager is in the right state, we invoke the loot sequence
			if ((!PersistentSingleton<GameManager>.Instance.LootChosen) && (PersistentSingleton<GameManager>.Instance.Status.CurrentState == GameManager.GameStatus.Lootable))
			{
				// The flag is set before anything else, so a second press during the end animation
				// fails the check above and cannot pick a second card.
				PersistentSingleton<GameManager>.Instance.LootChosen = true;
				// The item is used at once, but the loot events are only raised after the
				// animations finish.
				LootItem.Use();
				StartCoroutine(EndOfLoot());
			}
		}

		/// <summary>
		/// Sequence for ending this loot and resetting the game so we can start a new fight with a new weapon or bonus. 
		/// </summary>
		/// <returns>The of loot.</returns>
		protected virtual IEnumerator EndOfLoot()
		{
			// we animate unselected items out
			foreach (ChoiceCard lootitem in Singleton<LevelManager>.Instance.LootChoices)
			{
				// Instance IDs tell this card apart from the others in the shared list.
				if (lootitem.GetInstanceID()!=GetInstanceID())
				{
					lootitem.gameObject.GetComponent<Animator>().Play("CardEndAnimation");
				}
			}
			// The 1.5 s gives the other cards time to leave before this one animates out, and the
			// 0.5 s below lets its own animation play. LootComplete is raised last, so the next
			// fight is restarted only after the loot event has gone out.
			yield return new WaitForSeconds(1.5f);
			// we animate ourselves out
			gameObject.GetComponent<Animator>().Play("CardEndAnimation");
			yield return new WaitForSeconds(0.5f);
			MMDebug.DebugLogTime("choose loot : "+LootItem.ItemName);
			// we invoke the loot event
			MMEventManager.TriggerEvent(new LootEvent(LootItem));
			MMEventManager.TriggerEvent(new RogueEvent(RogueEvents.LootComplete));
		}
	}
}
