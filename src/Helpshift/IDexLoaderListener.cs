/*
 * Callback contract with a single onDexLoaded notification that takes no arguments.
 */
namespace Helpshift
{
	public interface IDexLoaderListener
	{
		void onDexLoaded ();
	}
}
