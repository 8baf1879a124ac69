using UnityEngine;

namespace Spine.Unity {
	/// <summary>
	/// Every event handler receives the raising animation as its argument. Skeleton is exposed
	/// read-only.
	/// </summary>
	public interface ISkeletonAnimation {
		event UpdateBonesDelegate UpdateLocal;
		/// <summary>Occurs after the AnimationState is applied (LateUpdate/Unity Physics/etc) but before the World Space Values are applied. This allows modification of the skeleton before its World Space Values are exported to Unity space.</summary>
		event UpdateBonesDelegate UpdateWorld;
		/// <summary>Occurs at the end of the LateUpdate call, after all deformations are done.</summary>
		event UpdateBonesDelegate UpdateComplete;

		void LateUpdate ();
		Skeleton Skeleton {get;}
	}

	public delegate void UpdateBonesDelegate (ISkeletonAnimation skeletonRenderer);
}
