/*
 * Holds one assembly-wide constant flag, set to true.
 */
using TSProviders.Properties;

namespace TSProviders {
	internal static class ProviderHelper {
		public static readonly bool NO_ASYNC_RETURN_VALUE = true;
	}
}
