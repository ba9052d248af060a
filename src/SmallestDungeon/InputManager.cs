/*
 * Each frame, routes button presses by the game manager's state: Pause toggles pausing in any
 * state and skips all other input that frame; in pre-fight, fight or post-fight the four hero
 * buttons fire hero powers by slot index and potion inputs drink a potion; when loot is selectable
 * the same hero buttons pick a loot card.
 */
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;

namespace MoreMountains.SmallestDungeon
{
	/// <summary>
	/// Takes input, describes an instance of the various events that can happen during a frame (jump, interact...), to be used by other classes (like Characters).
	/// </summary>
	public class InputManager : MonoBehaviour
	{	
		/// <summary>
		/// On Update, checks all interesting inputs
		/// </summary>
		protected virtual void Update()
		{         	
			CheckKeyPresses();
		}

		protected virtual void CheckKeyPresses()
		{
			if (Input.GetButtonDown("Pause"))
			{
				PersistentSingleton<GameManager>.Instance.Pause();
				return;
			}

			if ((PersistentSingleton<GameManager>.Instance.Status.CurrentState == GameManager.GameStatus.FightInProgress)
				|| (PersistentSingleton<GameManager>.Instance.Status.CurrentState == GameManager.GameStatus.PreFight)
				|| (PersistentSingleton<GameManager>.Instance.Status.CurrentState == GameManager.GameStatus.PostFight) )
			{
				if (Input.GetButtonDown("Hero1")) 
				{
					LevelManager.Instance.ActivateHeroPower(0);
				}

				if (Input.GetButtonDown("Hero2")) 
				{
					LevelManager.Instance.ActivateHeroPower(1);
				}

						
				if (Input.GetButtonDown("Hero3")) 
				{
					LevelManager.Instance.ActivateHeroPower(2);
				}

						
				if (Input.GetButtonDown("Hero4")) 
				{
					LevelManager.Instance.ActivateHeroPower(3);
				}
				if (Input.GetButtonDown("Potion")) 
				{
					MMDebug.DebugLogTime ("button potion pressed");
					LevelManager.Instance.ConsumePotion();
				}
				
				// The axis counts at either end, and since this is not a press-down check it fires
				// every frame while held; the cooldown in LevelManager.ConsumePotion limits how
				// often a potion is used.
				if (Input.GetAxisRaw("PotionAxis") == 1 || Input.GetAxis("PotionAxis") == -1) 
				{
					MMDebug.DebugLogTime ("button potion pressed");
					LevelManager.Instance.ConsumePotion();
				}
			}

			// Each hero button picks the loot card at its own index, so LootChoices must hold a
			// card at every index a button can reach; ChooseLoot ignores presses after the first
			// choice.
			if (PersistentSingleton<GameManager>.Instance.Status.CurrentState==GameManager.GameStatus.Lootable)
			{
				if (Input.GetButtonDown("Hero1")) 
				{
					LevelManager.Instance.LootChoices[0].ChooseLoot();
				}

				if (Input.GetButtonDown("Hero2")) 
				{
					LevelManager.Instance.LootChoices[1].ChooseLoot();
				}


				if (Input.GetButtonDown("Hero3")) 
				{
				LevelManager.Instance.LootChoices[2].ChooseLoot();
				}


				if (Input.GetButtonDown("Hero4")) 
				{
				LevelManager.Instance.LootChoices[3].ChooseLoot();
				}

			}
			
		}
	}
}
