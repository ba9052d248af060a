// Stand-in for the Spine runtime's SkeletonAnimator: an empty component where the Spine renderer would be.
namespace Spine.Unity
{
	public class SkeletonAnimator : UnityEngine.MonoBehaviour { }
}
