namespace Velrilix.Library.Analog.Events.Base
{
	/// <summary>
	/// Whether the user an event is about was just created or had played before.
	/// </summary>
	public enum UserState
	{
		new_user,
		returning_user
	}
}
