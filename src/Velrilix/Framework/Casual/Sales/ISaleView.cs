/*
 * A sale view exposes one check: whether it is queued.
 */
using UnityEngine;
namespace Velrilix.Framework.Casual.Sales
{
	public interface ISaleView
	{
		bool IsQueued();
	}
}
