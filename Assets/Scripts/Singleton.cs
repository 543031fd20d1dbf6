/*
 * Gives each subclass a static instance, looked up once through InstanceController and cached per
 * type.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
	private static T _instance;

    public static T instance {
        get {
            if (_instance == null) {
				_instance = InstanceController.GetInstance(typeof(T)) as T;
            }
            return _instance;
        }
    }
}
