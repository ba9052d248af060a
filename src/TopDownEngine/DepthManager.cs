using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;

namespace MoreMountains.TopDownEngine
{	
	/// <summary>
	/// Sets an object depth manager
	/// </summary>
	[ExecuteInEditMode()]
	[RequireComponent(typeof(SpriteRenderer))]
	public class DepthManager : MonoBehaviour 
	{
		/// the SpriteRenderer attached to this object
		protected SpriteRenderer _spriteRenderer;
		/// <summary>
		/// With a factor of 100, a y of 1.234 gives 123.4, which rounds to 123, giving sortingOrder
		/// -123. Objects higher on screen get lower orders and are drawn behind. Positions closer
		/// than 0.005 apart in y can round to the same order.
		/// </summary>
		protected int _sortFactor = 100;

		/// <summary>
		/// On start we grab our sprite renderer.
		/// </summary>
		void Start () 
		{
			_spriteRenderer = GetComponent<SpriteRenderer>();
		}

		/// <summary>
		/// Each frame we set our sortingOrder based on our Y position
		/// </summary>
		void Update () 
		{
			// This runs in edit mode too, so scene previews sort the same way as play mode.
			_spriteRenderer.sortingOrder = - Mathf.RoundToInt(transform.position.y * _sortFactor);
		}
	}
}
