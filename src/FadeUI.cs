/*
 * Drives a cutout fade on a masked RawImage. Writing Range stores the value, passes it to the
 * material's "_Range" property, renders the source texture through that material into a
 * RenderTexture, and then makes the Mask refresh.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage))]
[RequireComponent(typeof(Mask))]
public class FadeUI : MonoBehaviour, IFade {

	[SerializeField, Range(0f, 1f)]
	float cutoutRange;
	[SerializeField]
	Material mat;
	[SerializeField]
	RenderTexture rt;
	[SerializeField]
	Texture texture;

	void UpdateMaskCutout(float range)
	{
		mat.SetFloat("_Range", range);
		Graphics.Blit(texture, rt, mat);

		// Disabling and re-enabling the Mask makes it rebuild its stencil material, so the freshly
		// blitted render texture shows as the new cutout.
		var mask = GetComponent<Mask>();
		mask.enabled = false;
		mask.enabled = true;
	}

	/// <summary>
	/// Only the setter reruns the blit. Changing cutoutRange directly in the Inspector leaves the
	/// mask image as it was.
	/// </summary>
	public float Range
    {
        get 
        {
			return cutoutRange;
        }
        set 
        {
			cutoutRange = value;
			UpdateMaskCutout(cutoutRange); 
        }
    }
}
