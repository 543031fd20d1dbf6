/*
 * Calls GameWin when a collider on layer 8 whose Block has player set enters this trigger.
 */
using UnityEngine;
using AppodealAds.Unity.Api;

public class WinTrigger : MonoBehaviour {
    void OnTriggerEnter2D(Collider2D other) {
        if(other.gameObject.layer == 8 && other.gameObject.GetComponent<Block>().player) {
            Singleton<GameController>.instance.GameWin();
        }
    }
}
