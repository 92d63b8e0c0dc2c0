/// <summary>
/// The store a button or a not-enough-currency warning opens: coins (cash), cherries (tokens), or
/// the general store.
/// </summary>
public enum StoreType
{
	Cash,
	Tokens,
	General,
}
