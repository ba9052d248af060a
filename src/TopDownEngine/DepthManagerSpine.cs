using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using Spine.Unity;

namespace MoreMountains.TopDownEngine
{	
	/// <summary>
	/// Sets an object depth manager
	/// </summary>
	public class DepthManagerSpine : MonoBehaviour 
	{
		/// the Spine skeleton attached to this object
		protected SkeletonAnimator _skeleton;
		protected MeshRenderer _meshRenderer;
		/// <summary>
		/// This is the same factor as in DepthManager, so sprites and Spine meshes sort on one
		/// shared scale. For example, y = -2.5 gives order 250.
		/// </summary>
		protected int _sortFactor = 100;

		/// <summary>
		/// On start we grab our skeleton and our mesh renderer.
		/// </summary>
		void Start () 
		{
			_skeleton = GetComponent<SkeletonAnimator>();
			_meshRenderer = GetComponent<MeshRenderer>();
		}

		/// <summary>
		/// Each frame we set our sortingOrder based on our Y position
		/// </summary>
		void Update () 
		{
			// The mesh renderer is what gets sorted. The skeleton reference is fetched in Start
			// but not used here.
			_meshRenderer.sortingOrder = - Mathf.RoundToInt(transform.position.y * _sortFactor);
		}
	}
}
