/*
 * Switches the atlas behind this sprite between low and high quality. It loads a material by name
 * from Resources and sets it on the UIAtlas. It sets pixelSize to 2 for the low-quality entry and
 * 1 for the high-quality one.
 */
using UnityEngine;

namespace UnityHelpers {
	[RequireComponent(typeof(UISprite))]
	public class SpriteQualityProvider : QualityProvider {
		public override Material[] GetAttachedMaterials() {	
			UISprite uISprite = GetComponent<UISprite>();
			if(uISprite.atlas.spriteMaterial != null) {
				return new Material[] {uISprite.atlas.spriteMaterial};
			}
			return new Material[] {};
		}
		
		public override void DetachMaterials(Material defaultMaterial) {
			UISprite uISprite = GetComponent<UISprite>();
			if(uISprite.atlas.spriteMaterial != null) {
				// Swaps in defaultMaterial only when both name lists have entries. Otherwise it
				// logs an error and leaves the atlas unchanged.
				if(materialsLQ.Count > 0 && materials.Count > 0){
					uISprite.atlas.spriteMaterial = defaultMaterial;
				} else {
					TestFlightUnity.PassCheckpointWithLogError("You can not call DetachMaterials before build LQ materials!");
				}
			}
		}
		
		protected override void AttachMaterialsLQ() {
			UISprite uISprite = GetComponent<UISprite>();
			if(materialsLQ.Count > 0) {
				// Both attach methods require exactly one entry in materials, and each loads only
				// the first name from its own list.
				if(materials.Count != 1) {
					TestFlightUnity.PassCheckpointWithLogError("UIAtlas should has only 1 material! "+gameObject.name);
				} else {
					UIAtlas uIAtlas = uISprite.atlas;
					uIAtlas.pixelSize = 2;
					
					uIAtlas.spriteMaterial = Resources.Load(materialsLQ[0]) as Material;
				}
			}
		}

		protected override void AttachMaterialsHQ () {
			UISprite uISprite = GetComponent<UISprite>();
			if(materials.Count > 0) {
				DDebug.Log("AttachMaterialsHQ");
				if(materials.Count != 1) {
					TestFlightUnity.PassCheckpointWithLogError("UIAtlas should has only 1 material! "+gameObject.name);
				} else {
					UIAtlas uIAtlas = uISprite.atlas;
					uIAtlas.pixelSize = 1;
					
					uIAtlas.spriteMaterial = Resources.Load(materials[0]) as Material;
				}
			}
		}
	}
}
