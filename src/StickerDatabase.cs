/*
 * Holds the hood sticker list, finds itself as a scene singleton and answers purchase questions
 * over that list; editor menu commands fill or renumber the list, and each sticker loads its
 * texture from Resources by name.
 */
using UnityEngine;
using System.Collections.Generic;

public class StickerDatabase : MonoBehaviour {
	static StickerDatabase instance;
    public List<Sticker> hoods;

	static System.Predicate<Sticker> hb;

	
	/// <summary>
	/// Looks the component up in the scene on first use and caches it; when none exists it returns
	/// null and searches again on the next access.
	/// </summary>
	public static StickerDatabase Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType<StickerDatabase>();
			}
			return instance;
		}
	}
    public Sticker RandomUnpurchasedHoodSticker() {

		// The list must hold at least one unpurchased sticker: the int overload of Random.Range
		// excludes its upper bound, so rand lies in 0..Count-1, and with Count 0 the lookup
		// throws.
		List<Sticker> unpurchasedHoods = hoods.FindAll(sticker => sticker.purchased == false);
		int rand = UnityEngine.Random.Range(0, unpurchasedHoods.Count);

		return unpurchasedHoods[rand];

	}

	public bool IsAllHoodStickersPurchased() {
		bool allPurchased = true;

		foreach(Sticker sticker in hoods) {
			if(sticker.purchased == false) {
					allPurchased = false;
					break;
			}
		}
		return allPurchased;
	}


	[ContextMenu("Populate Hood Stickers with 100 default stickers")]
	public void CreateDefaultStickers() {
        hoods.Clear();
		// Index i gives entries such as Sticker07 with texture hood_07 and icon sprite "hood_07
		// icon", all priced 1000.
		for(int i= 0; i < 100; i++) {

			hoods.Add( new Sticker {
				name = "Sticker" + i.ToString("00"),
				textureName = "hood_" + i.ToString("00"),
				iconSpritename =  "hood_" + i.ToString("00") + " icon",
				price = 1000				
			});
		}

		hoods[0].name = "Default Blank Sticker";

	}

	[ContextMenu("Fix Hood Sticker data")]
	public void FixHoodStickerData() {
		int i = 0;
		// Renumbers by list position, so after a reorder the third entry points at hood_02.
		foreach(Sticker sticker in hoods) {
			sticker.textureName = "hood_" + i.ToString("00");
			sticker.iconSpritename =  "hood_" + i.ToString("00") + " icon";
			i++;
		}
	}

	[System.Serializable]
	public class Sticker{
		[HideInInspector]
		public string name;
		public string textureName;
		public string iconSpritename;
		public int price;
		public bool purchased;


		
		public Texture2D texture {
			get { 
				// Loads on every access; for example, textureName hood_05 reads Textures/Hood
				// Stickers/hood_05.
				string fullPath = "Textures/Hood Stickers/" + textureName;
				return Resources.Load<Texture2D>(fullPath); } 
		}

	}
}
