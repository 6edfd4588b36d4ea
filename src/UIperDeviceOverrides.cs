/*
 * At Start, picks the position and uniform-scale override that matches Device.screenType and
 * applies it to this transform's local values. Any screen class other than iphoneWide or iphone,
 * ipad included, uses the iPad entry.
 */
using UnityEngine;

public class UIperDeviceOverrides : MonoBehaviour {

	[System.Serializable]
	public class Overrides {

		public Vector3 pos  = Vector3.zero;
		public float scale = 1f;
		
	}
	
	public Overrides iPhoneWide;
	public Overrides iPhone;
	public Overrides iPad ;
	
	void Start() {
		Vector3 pos = new Vector3();
		Vector3 scl = new Vector3();
		
		switch(Device.screenType) {
			case ScreenType.iphoneWide:
				pos = iPhoneWide.pos;
				scl = Vector3.one * iPhoneWide.scale ;
				
				break;
			case ScreenType.iphone:
				pos = iPhone.pos;
				scl = Vector3.one * iPhone.scale ;
								
				break;
			default:
				pos = iPad.pos;
				scl = Vector3.one * iPad.scale ;
							
			
				break;
			
		}
		
		// Scale has no keep-current rule: the chosen value always replaces the local scale, so a
		// scale of 1 gives (1,1,1).
		transform.localScale =  scl;
		
		float x = 0f;
		float y = 0f;
		float z = 0f;
		
		// A zero component means the current local value is kept for that axis. For example, an
		// override of (0, 12, 0) moves only y.
		if ( pos.x == 0f ){
			x =transform.localPosition.x;
		}else{
			x = pos.x;
		}
		
		if ( pos.y == 0f ){
			y =transform.localPosition.y;
		}else{
			y = pos.y;
		}

		if ( pos.z == 0f ){
			z =transform.localPosition.z;
		}else{
			z = pos.z;
		}

		
		
		transform.localPosition = new Vector3( x ,  y ,  z) ;
		
		
	}
}
