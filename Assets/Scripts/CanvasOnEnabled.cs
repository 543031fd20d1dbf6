/*
 * Tells UIController the name of this object each time it is enabled.
 */
using UnityEngine;

public class CanvasOnEnabled : MonoBehaviour {

	void OnEnable(){
        Singleton<UIController>.instance.OnCanvasEnable(gameObject.name);
	}
}
