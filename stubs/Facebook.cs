// Stand-in for Facebook's SDK (Facebook.Unity), a sign-in service not rebuilt here: Init succeeds at once.
using System;
using UnityEngine;

namespace Facebook.Unity {
    public static class FB {
        public static bool IsInitialized { get; private set; }

        public static void Init(Action onInitComplete) {
            IsInitialized = true;
            onInitComplete();
        }

        public static void ActivateApp() {
            Debug.Log("Facebook: app activated");
        }
    }
}
