// Stand-in for the Traceback core's base class: what each native integration reports to the core.
namespace Soomla.Traceback {
    public abstract class NativeTracebackIntegration {
        public abstract string GetIntegrationName();
        public abstract string GetIntegrationDisplayName();
        public abstract string GetIntegrationVersion();
        public abstract string[] GetDependencies();
        public abstract string GetiOSClassName();
        public abstract string GetAndroidClassName();
    }
}
