/*
 * Describes the AdMob integration entirely through fixed values returned by overrides of the base
 * class: an internal name, a display name, a version string and the paths of two native libraries,
 * one under the iOS plugin folder and one under the Android plugin folder.
 */
using UnityEngine;

namespace Soomla.Traceback.Integrations
{
    public class AdMobTracebackIntegration : NativeTracebackIntegration
    {
        private const string TAG = "SoomlaTraceback AdMobIntegration";

        private static AdMobTracebackIntegration instance;

        AdMobTracebackIntegration() {}

    #region getters

        /// <summary>
        /// Creates the single instance on first read and returns that same object afterwards, since
        /// the constructor is private.
        /// </summary>
        static AdMobTracebackIntegration Instance {
            get {
                if (instance == null) {
                    instance = new AdMobTracebackIntegration ();
                }
                return instance;
            }
        }

    #endregion


        // TracebackIntegration implementation
        public override string GetIntegrationName() {
            return "admob";
        }

        public override string GetIntegrationDisplayName() {
            return "AdMob";
        }

        public override string GetIntegrationVersion() {
            return "3.0.0";
        }

        public override string[] GetDependencies() {
            // A new array is built on every call, so a caller that changes it does not affect
            // later calls.
            return new string[] { "Plugins/iOS/SoomlaTraceback/libAdMobTracebackIntegration.a",
                                  "Plugins/Android/SoomlaTraceback/libs/AdMobTracebackIntegration.jar" };
        }

        public override string GetiOSClassName() {
            return "";
        }

        public override string GetAndroidClassName() {
            return "";
        }
    }
}
