using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Soomla.Traceback;

// Finds the ad-network integrations as the Traceback core does, through each one's private static Instance.
public static class Integrations {
    public static IEnumerable<NativeTracebackIntegration> All() {
        return typeof(NativeTracebackIntegration).Assembly.GetTypes()
            .Where(type => type.IsSubclassOf(typeof(NativeTracebackIntegration)))
            .Select(type => (NativeTracebackIntegration)type.GetProperty("Instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
    }
}
