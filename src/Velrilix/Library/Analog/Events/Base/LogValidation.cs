/*
 * Holds a client-side validity flag and an accumulated error text; adding any message marks the
 * instance invalid and returns it so calls can chain.
 */
using System;

namespace Velrilix.Library.Analog.Events.Base
{
	[Serializable]
	public class LogValidation
	{
		public bool valid_on_client = true;
		public string client_error_message = null;

		public LogValidation(bool valid_on_client){
			this.valid_on_client = valid_on_client;
		}

		public LogValidation addClientErrorMessage(string clientErrorMessage) {

			if (client_error_message == null) {
				client_error_message = clientErrorMessage;
			} else {
				// Later messages are joined with a comma and space, so adding "a" then "b" yields
				// "a, b".
				client_error_message += ", " + clientErrorMessage;
			}

			valid_on_client = false;

			return this;

		}

		public override string ToString ()
		{
			return string.Format ("[LogValidation: valid_on_client={0}, client_error_message={1}]", valid_on_client, (client_error_message == null) ? string.Empty : client_error_message);
		}
	}
}
