/*
 * Draws a test GUI on every OnGUI pass. A Load button and a Restore button call the SatIABManager
 * singleton with empty success and failure callbacks. One Purchase button is drawn per entry in
 * its list_product_id, each passing that entry's id.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// SatIABManagerの簡単な実行例。
/// </summary>
public class GuiIABMock : MonoBehaviour {

	
	void OnGUI(){

		if(GUI.Button (new Rect(20f ,20f,100f,50f),"Load")){

			SolriLio.SatIABManager.Instance.LoadProductData(
				(List<SolriLio.SatIABManager.ProductData> list)=>{
				},
				()=>{
				}
			);

		}

		if(GUI.Button (new Rect(20f ,100f,100f,50f),"Restore")){
			
			SolriLio.SatIABManager.Instance.Restore(
				(List<SolriLio.SatIABManager.ProductData> list)=>{
				},
				()=>{
				}
				);
		}

		for(int i=0;i<SolriLio.SatIABManager.Instance.list_product_id.Count;i++)
		{
			// The list count is read again on every pass, so the buttons follow the list's current
			// size; for i = 2 the button sits at y = 180 + 140 = 320.
			if(GUI.Button (new Rect(20f,180f+70*i,200f,50f),
			               "Purchase_"+SolriLio.SatIABManager.Instance.list_product_id[i].id)){
				
				SolriLio.SatIABManager.Instance.PurchaseProduct(
					SolriLio.SatIABManager.Instance.list_product_id[i].id,
					()=>{
					},
					()=>{
					},
					null);

			}
		}

	}
}
