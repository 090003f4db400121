/*
 * Multiplies same-sized RGB24 or RGBA32 textures together pixel by pixel into a new RGB24 texture.
 * It returns null for an empty array or for any size or format mismatch.
 */
using UnityEngine;

public class TextureCombiner {

	public static Texture2D CombineTextures(Texture2D[] textures, bool mipmap = false) {
		if (textures.Length <= 0) {
			return null;
		}
		
		int width = textures[0].width;
		int height = textures[0].height;
		foreach (Texture2D t in textures) {
			if (t.width != width || t.height != height) {
				TestFlightUnity.PassCheckpointWithLogError("Can't combine textures with diffrenet sizes."); 
                return null;
			}
			if (t.format != TextureFormat.RGB24 && t.format != TextureFormat.RGBA32) {
				TestFlightUnity.PassCheckpointWithLogError("Can't combine texture with format other than RGB24, RGBA32."); 
                return null;
			}
		}
		
		// The result is RGB24, so the multiplied alpha is dropped.
		Texture2D combinedTexture = new Texture2D(width, height, TextureFormat.RGB24, mipmap);
		Color c = new Color();
		for (int y = 0; y < height; y++) {
			for(int x = 0; x < width; x++) {
				// Each pixel starts white, so a single input is copied as is; e.g. red 0.5 times
				// red 0.5 gives 0.25.
				c.r = 1.0f;
				c.g = 1.0f;
				c.b = 1.0f;
				c.a = 1.0f;
				
				foreach(Texture2D t in textures) {
					// GetPixel needs each source texture to be readable.
					c = c*t.GetPixel(x, y);
				}
				
				combinedTexture.SetPixel(x, y, c);
			}
		}
		// Apply uploads the SetPixel writes to the GPU.
		combinedTexture.Apply();
		return combinedTexture;
	}
}
