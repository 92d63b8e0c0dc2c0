/*
 * Currency transaction payload that writes its fields as JSON properties into an object the caller
 * has already opened, then defers to EventData for the rest.
 */
using System;
using Velrilix.Library.Analog.Events.Base;
using Velrilix.Library.Analog.Enums;
using Newtonsoft.Json;

namespace Velrilix.Library.Analog.Events
{
	[Serializable]
	public class CurrencyTransactionEventData : EventData
	{
		public TransactionType type;
		public long quantity;
		public Currency currency;
		public string source = null;

		public CurrencyTransactionEventData () : base()
		{
		}

		public override void SerializeJson(JsonWriter writer){
			writer.WritePropertyName("type");
			writer.WriteValue(this.type.ToString());

			writer.WritePropertyName("quantity");
			writer.WriteValue(this.quantity);

			writer.WritePropertyName("currency");
			writer.WriteValue(this.currency.ToString());

			// A null source is omitted rather than written as null, while type and currency always
			// go out as enum names.
			if (this.source != null) {
				writer.WritePropertyName("source");
				writer.WriteValue(this.source);
			}

			base.SerializeJson(writer);
		}
	}
}
