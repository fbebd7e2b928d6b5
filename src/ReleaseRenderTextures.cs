/*
 * Context-menu action that releases and detaches the render textures of every camera under this
 * object, including inactive ones.
 */
using UnityEngine;

public class ReleaseRenderTextures : MonoBehaviour {

	[ContextMenu("Release Render Textures")]
	private void Release(){
		foreach(Camera camera in GetComponentsInChildren<Camera>(true)){
			if(camera.targetTexture != null){
				camera.targetTexture.Release();
				camera.targetTexture = null;
			}
		}
	}
}
