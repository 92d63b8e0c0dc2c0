// Stands in for the Unity engine: UnityEngine.UI.Scrollbar (the scripts only reach its GameObject).
namespace UnityEngine.UI
{
	public class Scrollbar : Selectable
	{
	}
}
