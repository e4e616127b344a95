/*
 * Returns the name of the first clip playing on an Animator layer.
 */
using UnityEngine;

public static class AnimatorExtensions
{
	public static string NowAnimeName(this Animator animator, int layerIndex = 0)
	{
		return animator.GetCurrentAnimatorClipInfo(layerIndex)[0].clip.name;
	}
}
