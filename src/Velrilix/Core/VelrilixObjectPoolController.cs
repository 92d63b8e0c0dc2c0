namespace Velrilix.Core
{
	/// <summary>
	/// The global controller slot of the object pools (BingoPop.globalControllers[4]). The pools
	/// themselves are VelrilixObjectPool components on their prefab.
	/// </summary>
	public class VelrilixObjectPoolController : VelrilixController
	{
	}
}
