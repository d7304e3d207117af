/*
 * Fills a grid with itemCount copies of one prefab, giving the first four rank_1 to rank_4 icons
 * and every later one rank_empty.
 */
using UnityEngine;

public class PopupListScript : MonoBehaviour {

	public GameObject rootGrid;
	public GameObject itemPrefab;
	public int itemCount = 10;
	
	void Start () {
		for(int i=0;i<itemCount;++i){
			switch (i) {

			case 0:
				// The sprite is set on the template before each AddChild, so each clone keeps the
				// name that was current when it was copied.
				itemPrefab.transform.GetChild(0).GetComponent<UISprite>().spriteName = "rank_1";
				break;

			case 1:
				itemPrefab.transform.GetChild(0).GetComponent<UISprite>().spriteName = "rank_2";
				break;

			case 2:
				itemPrefab.transform.GetChild(0).GetComponent<UISprite>().spriteName = "rank_3";
				break;

			case 3:
				itemPrefab.transform.GetChild(0).GetComponent<UISprite>().spriteName = "rank_4";
				break;

			default:
				itemPrefab.transform.GetChild(0).GetComponent<UISprite>().spriteName = "rank_empty";
				break;

			}



			NGUITools.AddChild(rootGrid,itemPrefab);
		}
		
		// Requires a UIDraggablePanel on the grid's parent; after the reset, the grid lays out the
		// new children.
		rootGrid.transform.parent.GetComponent<UIDraggablePanel>().ResetPosition();
		rootGrid.GetComponent<UIGrid>().Reposition();
	}
		
	
	void Update () {
	
	}
}
