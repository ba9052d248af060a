// Working replacement for the inventory library imported as MoreMountains.InventoryEngine, written from
// the game's calls: an item with a name that can be used.
namespace MoreMountains.InventoryEngine
{
	/// An item the player may get; what using it does is up to each kind of item.
	public class InventoryItem
	{
		public string ItemName;

		public virtual bool Use() { return true; }
	}
}
