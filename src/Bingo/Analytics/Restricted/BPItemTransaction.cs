/*
 * Item transaction event forwarding name, item, type, quantity and prior amount unchanged to its
 * base.
 */
using System;
using Velrilix.Library.Analog.Events;

namespace Bingo.Analytics.Restricted
{
	public class BPItemTransaction : ItemTransaction
	{
		public BPItemTransaction (string eventName, string item, Type type, long quantity, long amountBeforeEvent) : base (eventName, item, type, quantity, amountBeforeEvent)
		{
		}
	}
}
