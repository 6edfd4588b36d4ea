/*
 * In Awake, sets the main texture of one material on each listed renderer: practiceTexture in
 * qualify mode, multiplayerTexture in every other mode.
 */
using UnityEngine;

public class trackTextureSwapper : MonoBehaviour {

	[System.Serializable]
	public class swapItem
	{
		public Renderer mesh;
		public int materialD;
		
		public Texture multiplayerTexture;
		public Texture practiceTexture;
	}
	
	public swapItem[] swapItems;
	
	private gameManager gm;
	
	void Awake() {
		gm = GameObject.Find("Game Manager").GetComponent<gameManager>();
				
		if(gm.raceMode == RaceType.qualify) {
			foreach(swapItem item in swapItems) {
				// Renderer.materials returns this renderer's own material instances, so other
				// renderers that share the material are not changed. materialD must be a valid
				// index into that array.
				item.mesh.materials[item.materialD].mainTexture = item.practiceTexture;
			}
		}
		else {
			foreach(swapItem item in swapItems) {
				item.mesh.materials[item.materialD].mainTexture = item.multiplayerTexture;
			}
		}
		
	}
}
