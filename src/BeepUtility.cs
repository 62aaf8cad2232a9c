/*
 * Shared constants: mouse button indices, shader property IDs looked up once, and reusable yield
 * instructions that coroutines can return without allocating a new wait each time.
 */
using UnityEngine;

public static class BeepUtility {
	public static readonly int MouseButton_Left = 0;
	public static readonly int MouseButton_Right = 1;

	public static readonly int Shader_MainTexture = Shader.PropertyToID("_MainTex");
	public static readonly int Shader_DetailAlbedo = Shader.PropertyToID("_DetailAlbedoMap");
	public static readonly int Shader_Emission = Shader.PropertyToID("_EmissionColor");

	public static readonly WaitForEndOfFrame Wait_EndFrame = new WaitForEndOfFrame();
	public static readonly WaitForFixedUpdate Wait_Fixed = new WaitForFixedUpdate();
	public static readonly WaitForSeconds Wait_Half = new WaitForSeconds(0.5f);
	public static readonly WaitForSeconds Wait_One = new WaitForSeconds(1);
	public static readonly WaitForSeconds Wait_Two = new WaitForSeconds(2);
	public static readonly WaitForSeconds Wait_Three = new WaitForSeconds(3);
	public static readonly WaitForSeconds Wait_Four = new WaitForSeconds(4);
	public static readonly WaitForSeconds Wait_Five = new WaitForSeconds(5);

	public static bool IsInLayerMask (int layer, LayerMask layermask) {
		// OR-ing the layer's bit into the mask leaves the mask unchanged only if that bit was
		// already set. For layer 3 and mask 8, 8|8 is 8, so the result is true; with mask 4, 4|8
		// is 12, so it is false.
		return layermask == (layermask | (1 << layer));
	}
}
