using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Tools;

namespace MoreMountains.SmallestDungeon
{
	/// <summary>
	/// Shows the transition texts, the pause screen and the loot cards
	/// </summary>
	public class GUIManager : Singleton<GUIManager>, MMEventListener<RogueEvent>
	{
		/// the text shown between two phases, like "FIGHT"
		public Text TransitionText;
		/// the screen shown while the game is paused
		public GameObject PauseScreen;
		/// the cards offered after a victory
		public List<ChoiceCard> ChoiceCards;
		/// the items the cards may offer
		public List<LootInventoryItem> LootItems;
		/// how long a transition text stays on screen
		public float TransitionDuration=1f;

		/// the time to wait between two potions
		public float PotionCooldownTime => PersistentSingleton<GameManager>.Instance.PotionCooldownDuration;

		/// <summary>
		/// Shows the text for a moment
		/// </summary>
		public virtual IEnumerator ShowTransition(string text)
		{
			TransitionText.text=text;
			yield return new WaitForSeconds(TransitionDuration);
			TransitionText.text="";
		}

		public virtual void SetPause(bool state)
		{
			PauseScreen.SetActive(state);
		}

		/// <summary>
		/// Hides the cards that were offered and empties the list
		/// </summary>
		public virtual void ClearChoiceCards()
		{
			foreach (ChoiceCard card in LevelManager.Instance.LootChoices)
			{
				card.gameObject.SetActive(false);
			}
			LevelManager.Instance.LootChoices.Clear();
		}

		/// <summary>
		/// Gives each card a random item, shows it and offers it, then makes the loot choosable
		/// </summary>
		protected virtual IEnumerator ShowChoiceCards()
		{
			foreach (ChoiceCard card in ChoiceCards)
			{
				LootInventoryItem item=LootItems[Random.Range(0,LootItems.Count)];
				card.LootItem=item;
				card.CardTitle.text=item.ItemName;
				card.CardImage.sprite=item.Icon;
				card.CardEffects.text=item.Effects();
				card.CardDescription.text=item.Description;
				card.gameObject.SetActive(true);
				LevelManager.Instance.LootChoices.Add(card);
			}
			// we wait a frame, so the game manager has entered Loot before Lootable comes
			yield return null;
			MMEventManager.TriggerEvent(new RogueEvent(RogueEvents.Lootable));
		}

		public void OnMMEvent(RogueEvent rogueEvent)
		{
			if (rogueEvent.EventType==RogueEvents.Loot)
			{
				StartCoroutine(ShowChoiceCards());
			}
		}

		protected virtual void OnEnable()
		{
			EventRegister.MMEventStartListening<RogueEvent>(this);
		}

		protected virtual void OnDisable()
		{
			EventRegister.MMEventStopListening<RogueEvent>(this);
		}
	}
}
