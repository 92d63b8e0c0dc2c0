/// <summary>
/// Converts between experience points and level numbers, in both directions.
/// </summary>
public interface ILevelCalculator
{
	int GetLevelForXP( int xp );
	int GetXPForLevel( int level );
}
