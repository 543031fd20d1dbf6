/*
 * Describes the Vungle integration to the native traceback base class by returning its identifier,
 * display name, version string and native library paths. The private constructor means instances
 * come only from the lazily filled Instance property, and both platform class-name overrides
 * return empty strings.
 */
namespace Soomla.Traceback.Integrations {
	public class VungleTracebackIntegration : NativeTracebackIntegration {

		private const string TAG = "SoomlaTraceback VungleIntegration";
		
		private static VungleTracebackIntegration instance = null;
		
		private VungleTracebackIntegration() {
		}
		
		/// <summary>
		/// Singleton access to the Integration
		/// </summary>
		private static VungleTracebackIntegration Instance {
			get {
				// The first read creates the instance, and later reads reuse it.
				if (instance == null) {
					instance = new VungleTracebackIntegration();
				}
				
				return instance;
			}
		}
		
		/// <summary>
		/// Lowercase identifier, separate from the capitalised display name below.
		/// </summary>
		public override string GetIntegrationName() {
			return "vungle";
		}	
		
		public override string GetIntegrationDisplayName() {
			return "Vungle";
		}
		
		public override string GetIntegrationVersion() {
			return "4.0.3";
		}
		
		public override string[] GetDependencies () {
			
			// One iOS static library and one Android jar, both under Plugins.
			string[] sdks = {
				"Plugins/iOS/SoomlaTraceback/libVungleTracebackIntegration.a",
				"Plugins/Android/SoomlaTraceback/libs/VungleTracebackIntegration.jar",
			};
			
			return sdks;
		}
		
		public override string GetiOSClassName() {
			return "";
		}
		
		public override string GetAndroidClassName() {
			return "";
		}
	}
}
