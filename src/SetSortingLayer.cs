/*
 * Moves every SpriteRenderer under this object onto a per-player sorting layer chosen by a static
 * counter. The first four instances to start get layers 1 to 4 in start order, and any later ones
 * share layer 4.
 */
using UnityEngine;

public class SetSortingLayer : MonoBehaviour
{
	private static int numPlayersSet = 0;
    // Start is called before the first frame update
    void Start()
    {
		SpriteRenderer[] rendererArray = GetComponentsInChildren<SpriteRenderer>();
		string layerName;
		
		lock (this) {
			switch(numPlayersSet){
			
			case 0:
				layerName = "Player1 Layer";
				break;
			case 1:
				layerName = "Player2 Layer";
				break;
			case 2:
				layerName = "Player3 Layer";
				break;
			case 3:
				layerName = "Player4 Layer";
				break;
			default:
				layerName = "Player4 Layer";
				break;
			}
			
			numPlayersSet++;
		}
		
		foreach(SpriteRenderer renderer in rendererArray) {
			renderer.sortingLayerName = layerName;
		}
		
    }
	
	/// <summary>
	/// Resets the counter, so the next instance to start takes Player1 Layer again.
	/// </summary>
	public static void ClearAllStatics() {
		numPlayersSet = 0;
	}
}
