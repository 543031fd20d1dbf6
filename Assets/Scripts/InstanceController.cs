/*
 * Serves one object per type to Singleton<T>. On first use it finds the InstanceController in the
 * scene and caches every MonoBehaviour among its children by runtime type. Other types are found
 * with FindObjectOfType and cached, a null result included, and RegisterInstance can add or
 * replace an entry. Once it is destroyed, the quitting flag stops the lookup from searching the
 * scene again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InstanceController : MonoBehaviour {
    private static bool applicationIsQuitting = false;
    private Dictionary<Type, object> allInstances = new Dictionary<Type, object>();

    private static InstanceController sharedInstance;
    private static InstanceController instance {
        get {
            if(sharedInstance == null && !applicationIsQuitting) {
                sharedInstance = FindObjectOfType<InstanceController>();
                Component[] instances = sharedInstance.GetComponentsInChildren(typeof(MonoBehaviour));

                foreach (Component obj in instances) {
                    sharedInstance.allInstances[obj.GetType()] = obj;
                }
            }
            return sharedInstance;
        }
    }

    public static object GetInstance(Type instanceType) {
        object result = null;

        if (instance.allInstances.ContainsKey(instanceType))
            result = instance.allInstances[instanceType];

        if(result == null) {
            result = FindObjectOfType(instanceType);
            instance.allInstances[instanceType] = result;
        }
        return result;
    }

    void Awake() {
        applicationIsQuitting = false;
    }

    void OnDestroy() {
        applicationIsQuitting = true;
    }

    public static void RegisterInstance(object instance) {
        InstanceController.instance.allInstances[instance.GetType()] = instance;
    }
}
