/*
 * Describes the AdColony integration to the native traceback base class through fixed answers: a
 * lowercase identifier, a display name, a version, native library paths and an Android class name.
 */
using UnityEngine;
using Soomla.Traceback;

namespace Soomla.Traceback.Integrations {
	public class AdColonyTracebackIntegration : NativeTracebackIntegration
	{
		private const string TAG = "SoomlaTraceback AdColonyIntegration";
		private static AdColonyTracebackIntegration instance;
		
		private AdColonyTracebackIntegration() {
		}
		
		/// <summary>
		/// Built on first read and reused afterward; the private constructor keeps other code from
		/// creating more instances.
		/// </summary>
		private static AdColonyTracebackIntegration Instance {
			get {
				if(instance == null) {
					instance = new AdColonyTracebackIntegration();
				}
				return instance;
			}
		}
		
		public override string GetIntegrationName() {
			return "adcolony";
		}
		
		public override string GetIntegrationDisplayName() {
			return "AdColony";
		}
		
		public override string GetIntegrationVersion() {
			return "4.0.1";
		}
		
		public override string[] GetDependencies() {
			// One iOS static library and one Android jar, given as relative paths.
			return new string[]{"Plugins/iOS/SoomlaTraceback/libAdColonyTracebackIntegration.a",
			"Plugins/Android/SoomlaTraceback/libs/AdColonyTracebackIntegration.jar"};
		}
		
		public override string GetiOSClassName() {
			return "";
		}
		
		/// <summary>
		/// Fully qualified Java class name for the Android side.
		/// </summary>
		public override string GetAndroidClassName() {
			return "com.soomla.traceback.integration.AdColonyTracebackIntegration";
		}
	}
}
