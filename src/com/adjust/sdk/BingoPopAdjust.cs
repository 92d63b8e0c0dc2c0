/*
 * Adjust SDK component that sets the production environment before the base Awake runs, so the
 * base setup uses it.
 */
using UnityEngine;

namespace com.adjust.sdk {
    public class BingoPopAdjust : Adjust {
        public const string EVENT_TUTORIAL_COMPLETE = "YOUR_ADJUST_EVENT_TOKEN";

        public BingoPopAdjust()
            : base() {

        }

        protected override void Awake() {
            this.DetermineEnvironment();
            base.Awake();
        }

        private void DetermineEnvironment() {
            this.environment = com.adjust.sdk.AdjustEnvironment.Production;
        }
    }
}
