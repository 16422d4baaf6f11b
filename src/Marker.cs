/*
 * Moves a player's cursor marker over the table from a direction vector, and each frame tells the
 * parent ShopUser which area the marker is over. Start finds that ShopUser and resets every
 * border. Update then tests the shop rectangle, then the hand rectangle for the user's
 * playerIndex, and finally moves the marker while keeping it inside the table bounds.
 */
using UnityEngine;

public class Marker : MonoBehaviour {
	[SerializeField]
	private Vector3 target;
	/// <summary>
	/// Direction set from outside: x moves the marker along world x and y moves it along world -z.
	/// A zero vector stops it.
	/// </summary>
	public Vector3 Target {
		get { return target; }
		set { target = value; }
	}

	public ShopUser user;
	public GameObject hoverBtn;
	public UnityEngine.UI.Image readyRing;

	/// <summary>
	/// Table bounds: Left is the larger x value, so inside means -2.8 &lt; x &lt; 2.8 and -1.3 &lt;
	/// z &lt; 1.3.
	/// </summary>
	public float xTableBorderLeft = 2.8f;
	public float xTableBorderRight = -2.8f;
	public float zTableBorderTop = 1.3f;
	public float zTableborderBottom = -1.3f;

	public float xShopBorderLeft = -1f;
	public float xShopBorderRight = 1f;
	public float zShopBorderTop = 1f;
	public float zShopBorderBottom = -1f;

	/// <summary>
	/// Per-player hand rectangles. Players 3 and 4 sit at positive x, so their Left value exceeds
	/// Right and Update compares them the other way round.
	/// </summary>
	public float xP1HandBorderLeft = -2.8f;
	public float xP1HandBorderRight = -1f;
	public float zP1HandBorderTop = 1.3f;
	public float zP1HandBorderBottom = 0.1f;

	public float xP2HandBorderLeft = -2.8f;
	public float xP2HandBorderRight = -1f;
	public float zP2HandBorderTop = -0.1f;
	public float zP2HandBorderBottom = 1.3f;

	public float xP3HandBorderLeft = 2.8f;
	public float xP3HandBorderRight = 1f;
	public float zP3HandBorderTop = -0.1f;
	public float zP3HandBorderBottom = -1.3f;

	public float xP4HandBorderLeft = 2.8f;
	public float xP4HandBorderRight = 1f;
	public float zP4HandBorderTop = 1.3f;
	public float zP4HandBorderBottom = 0.1f;

	public float speed = 1.25f;

	void Start(){

		user = GetComponentInParent<ShopUser>();


		 // Every border is reassigned here, so values set in the Inspector are overwritten.
		 // zP2HandBorderBottom, for one, ends at -1.3 rather than its initializer 1.3.
		 xTableBorderLeft = 2.8f;
		 xTableBorderRight = -2.8f;
		 zTableBorderTop = 1.3f;
		 zTableborderBottom = -1.3f;

		 xShopBorderLeft = -1f;
		 xShopBorderRight = 1f;
		 zShopBorderTop = 1f;
		 zShopBorderBottom = -1f;

		 xP1HandBorderLeft = -2.8f;
		 xP1HandBorderRight = -1f;
		 zP1HandBorderTop = 1.3f;
		 zP1HandBorderBottom = 0.1f;

		 xP2HandBorderLeft = -2.8f;
		 xP2HandBorderRight = -1f;
		 zP2HandBorderTop = -0.1f;
		 zP2HandBorderBottom = -1.3f;

		 xP3HandBorderLeft = 2.8f;
		 xP3HandBorderRight = 1f;
		 zP3HandBorderTop = -0.1f;
		 zP3HandBorderBottom = -1.3f;

		 xP4HandBorderLeft = 2.8f;
		 xP4HandBorderRight = 1f;
		 zP4HandBorderTop = 1.3f;
		 zP4HandBorderBottom = 0.1f;

	}

	void Update(){
		//HANDLE SHOP INTERSECTION
		if(transform.position.x > xShopBorderLeft){
			if(transform.position.x < xShopBorderRight){
				if(transform.position.z < zShopBorderTop){
					if(transform.position.z > zShopBorderBottom){
						user.activePart = ShopPart3D.Shop;
					}
				}
			}
		}


		//HANDLE HAND INTERSECTION
		switch(user.playerIndex){
		case 0:
			if(transform.position.x > xP1HandBorderLeft){
				if(transform.position.x < xP1HandBorderRight){
					if(transform.position.z < zP1HandBorderTop){
						if(transform.position.z > zP1HandBorderBottom){
							user.activePart = ShopPart3D.Hand;
						}
					}
				}
			}
			break;


		case 1:
			if(transform.position.x > xP2HandBorderLeft){
				if(transform.position.x < xP2HandBorderRight){
					if(transform.position.z < zP2HandBorderTop){
						if(transform.position.z > zP2HandBorderBottom){
							user.activePart = ShopPart3D.Hand;
						}
					}
				}
			}
			break;

		case 2:
			if(transform.position.x < xP3HandBorderLeft){
				if(transform.position.x > xP3HandBorderRight){
					if(transform.position.z < zP3HandBorderTop){
						if(transform.position.z > zP3HandBorderBottom){
							user.activePart = ShopPart3D.Hand;
						}
					}
				}
			}
			break;

		case 3:
			if(transform.position.x < xP4HandBorderLeft){
				if(transform.position.x > xP4HandBorderRight){
					if(transform.position.z < zP4HandBorderTop){
						if(transform.position.z > zP4HandBorderBottom){
							user.activePart = ShopPart3D.Hand;
						}
					}
				}
			}
			break;

        default:
            break;
		}




		if(target != Vector3.zero) {
			var dir = Vector3.zero;

			// Inside the table on x the marker moves freely; at or past an edge it moves only back
			// inward. Example: at x = 2.9, target.x = 0.4 gives dir.x = 0, while -0.4 gives -0.4.
			if(transform.position.x < xTableBorderLeft && transform.position.x > xTableBorderRight){
				dir.x = target.x;

			}else{
				if(transform.position.x >= xTableBorderLeft && target.x < 0) {
					dir.x = target.x;

				}else if(transform.position.x <= xTableBorderRight && target.x > 0){
					dir.x = target.x;
				}
			}
	
			// Input y maps to negative z, so at z >= 1.3 only target.y > 0, which yields a
			// negative dir.z, moves it back down.
			if(transform.position.z < zTableBorderTop && transform.position.z > zTableborderBottom){
				dir.z = -target.y;

			}else{
				if(transform.position.z >= zTableBorderTop && target.y > 0) {
					dir.z = -target.y;

				}else if(transform.position.z <= zTableborderBottom && target.y < 0){
					dir.z = -target.y;
				}

			}
			
			// Scaled by speed and frame time: a target of (1,0,0) at speed 1.25 moves 1.25 units
			// per second.
			transform.position += dir * speed * Time.deltaTime;
		}
	}
}
