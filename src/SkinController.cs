/*
 * Applies a skin by putting SkinTexture on Material as its main texture.
 */
using UnityEngine;

public class SkinController : SkinBase {
	public Material Material;
    public Texture2D SkinTexture;

	public override void Apply ()
	{
		Material.mainTexture = SkinTexture;
	}
}
