/*
 * Obsolete enum of collection change kinds, numbered by declaration order from Move as 0 to
 * Replace as 4.
 */
using System;
using UnityEngine;

namespace GARTARA
{
	[Obsolete]
	public enum NotifyCollectionChangedAction
	{
		Move,
		Remove,
		Reset,
		Add,
		Replace
	}
}
