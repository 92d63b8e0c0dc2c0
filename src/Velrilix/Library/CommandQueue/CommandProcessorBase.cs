/*
 * Serves as the base for command handlers. Initialize stores the command and its owning queue, and
 * then Process, overridden in subclasses, acts on them; the base Process does nothing.
 */
namespace Velrilix.Library.CommandQueue {
    public class CommandProcessorBase {
        protected QueuedCommand Command;
        protected CommandQueueController CommandQueue;

        public CommandProcessorBase() {
        }

        public virtual void Initialize(CommandQueueController controller, QueuedCommand command) {
            Command = command;
            CommandQueue = controller;
        }

        public virtual void Process() {
            // override
        }
    }
}
