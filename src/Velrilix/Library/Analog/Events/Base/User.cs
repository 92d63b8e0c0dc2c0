/*
 * Pairs a user state with an optional id, which SetId fills in afterwards, returning the same
 * instance for chaining.
 */
using System;

namespace Velrilix.Library.Analog.Events.Base
{
	[Serializable]
	public class User
	{
		public string id = null;
		public UserState state;

		public User(UserState state){
			this.state = state;
		}

		public User SetId(string userId){
			this.id = userId;
			return this;
		}

		public override string ToString ()
		{
			return string.Format ("[User: id={0}, state={1}]", id, state);
		}
	}
}
