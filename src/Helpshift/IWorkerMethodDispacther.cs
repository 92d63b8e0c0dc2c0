/*
 * Contract for dispatching a named API call with an identifier and untyped arguments.
 */
namespace Helpshift
{
	public interface IWorkerMethodDispacther
	{
		void resolveAndCallApi (string methodIdentifier, string api, object[] args);
	}
}
