using UnityEngine;
using System;
	
[Serializable]
public class UVWavey : SceneModifier		 {
	public int textureCount=0;									///< Number of textures modified
	public string[] textureName;								///< Shader handle for texture
	public UnityEngine.Vector2[] vScrollSpeed;					///< Per texture scroll speed	
	public UnityEngine.Vector2[] vScaleSpeed;					///< Per texture scale speed
	public UnityEngine.Vector2[] vScaleAmount;					///< Per texture scale amount
	public float[] fScaleTime;									///< Per texture scale time
	public UnityEngine.Vector2[] vScaleFactors;					///< Per texture scale factor
	public UnityEngine.Vector2[] vUV;							///< Per texture UV bias
	public Material rendererMaterial;							///< Renderer material to modify
	public int textureUpdateIndex=0;							///< Which texture to modify this frame

    // Called once per frame
    public override void Update() {
		if(textureName[textureUpdateIndex] != string.Empty) {
			Vector2 newScale = new Vector2();
			
			// Scroll UVs
			vUV[textureUpdateIndex].x += Time.deltaTime*vScrollSpeed[textureUpdateIndex].x;
			vUV[textureUpdateIndex].y += Time.deltaTime*vScrollSpeed[textureUpdateIndex].y;
			
			if(vScrollSpeed[textureUpdateIndex].x >= 0) {
				if(vUV[textureUpdateIndex].x >= 1) {
					vUV[textureUpdateIndex].x -= 1;
				}
			} else {
				if(vUV[textureUpdateIndex].x <= 0) {
					vUV[textureUpdateIndex].x += 1;
				}
			}
			
			if(vScrollSpeed[textureUpdateIndex].y > 0) {
				if(vUV[textureUpdateIndex].y >= 1) {
					vUV[textureUpdateIndex].y -= 1;								
				}
			} else  {
				if(vUV[textureUpdateIndex].y <= 0) {
					vUV[textureUpdateIndex].y += 1;
				}
			}
			
			rendererMaterial.SetTextureOffset( textureName[textureUpdateIndex], vUV[textureUpdateIndex] );						
		
			// Scale UVs
			vScaleFactors[textureUpdateIndex].x += Time.deltaTime*vScaleSpeed[textureUpdateIndex].x;
			vScaleFactors[textureUpdateIndex].y += Time.deltaTime*vScaleSpeed[textureUpdateIndex].y;
		
			if(vScaleFactors[textureUpdateIndex].x >= 6.2831855f) {
				vScaleFactors[textureUpdateIndex].x -= 6.2831855f;
			}
			if(vScaleFactors[textureUpdateIndex].y >= 6.2831855f) {
				vScaleFactors[textureUpdateIndex].y -= 6.2831855f;
			}
			
			newScale = new Vector2( 1 + Mathf.Sin(vScaleFactors[textureUpdateIndex].x)*vScaleAmount[textureUpdateIndex].x, 1 + Mathf.Sin(vScaleFactors[textureUpdateIndex].y)*vScaleAmount[textureUpdateIndex].y );
			rendererMaterial.SetTextureScale( textureName[textureUpdateIndex], newScale);
				
			fScaleTime[textureUpdateIndex] = fScaleTime[textureUpdateIndex]+Time.deltaTime;
			
			if(fScaleTime[textureUpdateIndex] >= 40) {
				fScaleTime[textureUpdateIndex] -= 40;
			}
		}
				
		textureUpdateIndex++;
		
		if(textureUpdateIndex >= textureCount) {
			textureUpdateIndex = 0;
		}
    }
	
	/*!	\return true if modifying once should delete this modifier 
		*/
   public override bool DestroyAfterAdd() {
		return false;
    }
	
	/*!	Parse the encoded parameters stored in a string into the public variables.
		Called immediately after creation, only on instantiated prefab.
		*/
    public override void CommitParameters() {
			string[] LevelParams = null;
			int index;
			LevelParams = GetParameters().Split(new char[]{Convert.ToChar("/")});
			
			textureCount = MathUtil.IntParseFast(LevelParams[0]);
			textureName = new string[textureCount];
			vScrollSpeed = new Vector2[textureCount];
			vScaleSpeed = new Vector2[textureCount];
			vScaleAmount = new Vector2[textureCount];
			fScaleTime = new float[textureCount];
			vScaleFactors = new Vector2[textureCount];
			vUV = new Vector2[textureCount];
			for(index = 0; index < textureCount; ++index) {
				int baseIndex = 1 + (index * 7);
				textureName[index] = LevelParams[baseIndex + 0];
				vScrollSpeed[index].x = UnityScript.Lang.UnityBuiltins.parseFloat(LevelParams[baseIndex + 1]);
				vScrollSpeed[index].y = UnityScript.Lang.UnityBuiltins.parseFloat(LevelParams[baseIndex + 2]);
				vScaleSpeed[index].x = UnityScript.Lang.UnityBuiltins.parseFloat(LevelParams[baseIndex + 3]);
				vScaleSpeed[index].y = UnityScript.Lang.UnityBuiltins.parseFloat(LevelParams[baseIndex + 4]);
				vScaleAmount[index].x = UnityScript.Lang.UnityBuiltins.parseFloat(LevelParams[baseIndex + 5]);
				vScaleAmount[index].y = UnityScript.Lang.UnityBuiltins.parseFloat(LevelParams[baseIndex + 6]);
			}
    }

	/*!	Called once after all parameters have been parsed,
		before instantiating prefabs out of this parent.
		*/
	public override void Finalise() {
			rendererMaterial = renderer.material;
	}

}
