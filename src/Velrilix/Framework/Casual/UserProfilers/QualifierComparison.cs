/*
 * Comparison operators for qualifiers; Invalid is 0 and the rest run from 3 (Below) to 8
 * (NotEqual).
 */
namespace Velrilix.Framework.Casual.UserProfilers
{	
	public enum QualifierComparison
	{
		Invalid,
		Below = 3,
		BelowOrEqual,
		Equal,
		AboveOrEqual,
		Above,
		NotEqual,
	}
}
