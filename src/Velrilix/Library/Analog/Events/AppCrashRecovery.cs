/*
 * Creates an "app_crash"/"recovery" event whose EventInfo carries the crash time and last scene
 * view in an AppCrashRecoveryEventData; ValidateChild adds no checks of its own.
 */
using System;
using Velrilix.Library.Analog.Events.Base;

namespace Velrilix.Library.Analog.Events {
	[Serializable]
	public class AppCrashRecovery : BaseEvent {

		private const string TYPE = "app_crash";
		private const string NAME = "recovery";

		public AppCrashRecovery(DateTime crashDateTime, string lastSceneView) : base() {

			event_info = new EventInfo(new AppCrashRecoveryEventData(crashDateTime, lastSceneView));
			event_info.type = TYPE;
			event_info.name = NAME;
		}

		public override bool ValidateChild() {
			return true;
		}

	}
}
