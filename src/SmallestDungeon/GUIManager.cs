using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using MoreMountains.Tools;

namespace MoreMountains.SmallestDungeon
{
	/// <summary>
	/// Shows the transition texts, the pause screen and the loot cards
	/// </summary>
	public class GUIManager : Singleton<GUIManager>
	{
		/// the text shown between two phases, like "FIGHT"
		public Text TransitionText;
		/// the screen shown while the game is paused
		public GameObject PauseScreen;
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
	}
}
