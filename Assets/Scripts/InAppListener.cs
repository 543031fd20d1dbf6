using UnityEngine;
using UnityEngine.Purchasing;

public class InAppListener : MonoBehaviour {
	/// <summary>
	/// Only logs the product id.
	/// </summary>
	public void OnPurchaseComplete(Product product){
		Debug.Log (product.definition.id);
	}
	// Update is called once per frame
	void Update () {

	}
}
