/*
 * Maps a queued command to its processor. The base returns null for every command, which the queue
 * controller logs and then skips.
 */
namespace Velrilix.Library.CommandQueue {
    public class CommandProcessorFactory {
        protected CommandQueueController m_commandQueue;

        public CommandProcessorFactory(CommandQueueController controller) {
            m_commandQueue = controller;
        }

        public virtual CommandProcessorBase GetProcessorForCommand(QueuedCommand command) {
            return null;
        }
    }
}
