/*
 * Enums for ad and currency analytics; the first three carry StringEnumConverter, so Json.NET
 * writes member names such as credit rather than numbers.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Velrilix.Library.Analog.Events.Base;

namespace Velrilix.Library.Analog.Enums
{
	[JsonConverter(typeof(StringEnumConverter))]
	public enum TransactionType
	{
		credit,
		debit
	}

	[JsonConverter(typeof(StringEnumConverter))]
	public enum AdType
	{
		interstitial,
		rewarded
	}

	[JsonConverter(typeof(StringEnumConverter))]
	public enum AdStatus
	{
		success ,
		cancel ,
		fail
	}

	/// <summary>
	/// Currency has no converter, so by default Json.NET writes it as its integer.
	/// </summary>
	public enum Currency
	{
		hard_currency,
		soft_currency
	}
}
