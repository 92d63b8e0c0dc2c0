/*
 * Chooses between Sandbox and Production, where Sandbox is zero and so the default.
 */
namespace com.adjust.sdk {
	public enum AdjustEnvironment {
		Sandbox,
		Production
	}
}
