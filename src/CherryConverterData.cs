/// <summary>
/// Holds a cherry converter's on/off flag, coins per cherry and starting cherry percentage.
/// </summary>
public class CherryConverterData
{
	public bool active;
	public int coinsPerCherry;
	public float startingCherryPercentage;
}
