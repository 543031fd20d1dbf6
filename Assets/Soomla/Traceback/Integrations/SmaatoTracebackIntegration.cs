/*
 * Describes the Smaato integration to the native traceback layer by overriding its identifying
 * members with fixed values: a key name, a display name, a version string, the native library
 * paths it depends on, and iOS and Android class names.
 */
namespace Soomla.Traceback.Integrations {
    public class SmaatoTracebackIntegration : NativeTracebackIntegration {
        
        private const string TAG = "SoomlaTraceback SmaatoIntegration";
        
        private static SmaatoTracebackIntegration instance;

        /// <summary>
        /// With the constructor private, objects are created only inside this class, here by the
        /// Instance getter.
        /// </summary>
        private SmaatoTracebackIntegration() {}
        
        /// <summary>
        /// Builds the object on the first read, then returns that same object on every later read.
        /// </summary>
        private static SmaatoTracebackIntegration Instance {
            get {
                if(instance == null) {
                    instance = new SmaatoTracebackIntegration();	
                }
                
                return instance;
            }
        }

        public override string GetIntegrationName() {
            return "smaato";
        }

        public override string GetIntegrationDisplayName() {
            return "Smaato";
        }

        public override string GetIntegrationVersion() {
            return "2.0.1";
        }

        /// <summary>
        /// Lists the prebuilt native libraries this integration needs, one for each platform: an
        /// iOS static library and an Android jar.
        /// </summary>
        public override string[] GetDependencies() {
            return new string[] {
                "Plugins/iOS/SoomlaTraceback/libSmaatoTracebackIntegration.a",
                "Plugins/Android/SoomlaTraceback/libs/SmaatoTracebackIntegration.jar",
            };
        }

        public override string GetiOSClassName() {
            return "";
        }
        
        public override string GetAndroidClassName() {
            return "";
        }
    }
}
