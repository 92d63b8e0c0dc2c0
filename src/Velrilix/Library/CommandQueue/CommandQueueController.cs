/*
 * Fetches commands from a query URL, queues the valid ones, and runs each one through a processor
 * from the factory. AcknowledgeCommand posts a command's id to a second URL. Initialize must run
 * before querying or acknowledging, because it builds the queue and the factory; subclasses can
 * override ConstructQueue to supply their own factory. A query response triggers only one
 * processed command, while RunCommands drains the whole queue.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using Velrilix.Core;
using Velrilix.Library.Web;

namespace Velrilix.Library.CommandQueue {

    public class CommandQueueController : VelrilixController {
        protected Queue<QueuedCommand> m_queuedCommands;
        protected CommandProcessorFactory m_commandProcessorFactory;

        private string m_sQueryURL;
        private string m_sAcknowledgeURL;
        private bool m_bInit;

        public CommandQueueController(string sQuery, string sAcknowledge) {
            m_sQueryURL = sQuery;
            m_sAcknowledgeURL = sAcknowledge;
        }

        /// <summary>
        /// The guard keeps a repeat call from replacing the queue and factory.
        /// </summary>
        public override void Initialize() {
            if (m_bInit) {
                return;
            }
            ConstructQueue();
            m_bInit = true;
        }

        protected virtual void ConstructQueue() {
            m_queuedCommands = new Queue<QueuedCommand>();
            m_commandProcessorFactory = new CommandProcessorFactory(this);
        }

        public void QueryCommands() {
            if (string.IsNullOrEmpty(m_sQueryURL)) {
                Debug.LogWarning("CommandQueueController: Query url was null or empty!");
                return;
            }
            // Any unprocessed commands are discarded before each new query.
            m_queuedCommands.Clear();
            VelrilixWebController.Get().Send(m_sQueryURL, VelrilixRequestType.GET, new Dictionary<string, object>(), OnQueryCommandsSuccess, null, true);
        }

        /// <summary>
        /// Returns true whenever a command was dequeued, even when it had no processor or its
        /// Process threw, so callers keep looping until the queue is empty. Exceptions are logged,
        /// not rethrown.
        /// </summary>
        public bool ProcessNextCommand() {
            if (m_queuedCommands == null || m_queuedCommands.Count == 0) {
                return false;
            }

            QueuedCommand command = m_queuedCommands.Dequeue();

            CommandProcessorBase processor = m_commandProcessorFactory.GetProcessorForCommand(command);
            if (processor == null) {
                Debug.LogError("No processor for command");
                return true;
            }

            try {
                processor.Process();
            }
            catch (Exception e) {
                Debug.LogWarning("There was a problem processing the command [" + command.name + "] Ex:" + e);
            }

            return true;
        }

        public void AcknowledgeCommand(QueuedCommand command, bool queueForAtomic = false) {
            if (string.IsNullOrEmpty(m_sAcknowledgeURL)) {
                Debug.LogWarning("CommandQueueController: Acknowledge Query url was null or empty!");
                // With no URL, the failure handler still runs, receiving a null request.
                OnAcknowledgeSuccess(false, null);
                return;
            }

            Dictionary<string, object> parameters = new Dictionary<string, object> { { "command_id", command.id } };
            // When queueForAtomic is true, no request is sent.
            if (!queueForAtomic) {
                VelrilixWebController.Get().Send(m_sAcknowledgeURL, VelrilixRequestType.POST, parameters, OnAcknowledgeSuccess, null, false);
            }
        }

        public void RunCommands(List<QueuedCommand> commands) {
            if (commands == null) {
                Debug.LogError("Invalid commands");
                return;
            }

            for (int i = 0; i < commands.Count; i++) {
                ValidateCommand(commands[i]);
            }

            // The body is empty because the work happens in the update step. The first pass skips
            // the call, and each later pass calls ProcessNextCommand; with three queued commands
            // the calls return true, true, true and then false.
            for (bool hasCommand = true; hasCommand; hasCommand = ProcessNextCommand()) {
            }
        }

        private void OnQueryCommandsSuccess(bool success, VelrilixRequest request) {
            if (success) {
                if (string.IsNullOrEmpty(request.Text)) {
                    return; // no data, bail
                }

                var commandList = JsonConvert.DeserializeObject<List<QueuedCommand>>(request.Text);
                if (commandList == null) {
                    Debug.LogError("Invalid commands");
                    return;
                }

                for (int i = 0; i < commandList.Count; i++) {
                    ValidateCommand(commandList[i]);
                }

                // Only the first queued command is processed here; the rest wait for another
                // ProcessNextCommand or RunCommands call.
                ProcessNextCommand();
                return;
            }
            Debug.LogWarning("CommandQueueController: Request failed " + request.Error + " url " + request.m_Url);
        }

        private void OnAcknowledgeSuccess(bool success, VelrilixRequest request) {
            if (success) {
                Debug.Log("CommandQueueController: ACK success");
                return;
            }
            // Both parts of the message check for a null request, which the empty URL path passes
            // in.
            Debug.LogWarning("CommandQueueController: ACK Request failed " + (request == null ? "[]" : request.Error + " url [") + (request == null ? string.Empty : request.m_Url) + "]");
        }

        /// <summary>
        /// A command missing its id, name or data is logged and dropped; the checks stop at the
        /// first failure.
        /// </summary>
        private void ValidateCommand(QueuedCommand command) {
            if (string.IsNullOrEmpty(command.id)) {
                Debug.LogError("Invalid id on command");
                return;
            }

            if (string.IsNullOrEmpty(command.name)) {
                Debug.LogError("Inalid command name");
                return;
            }

            if (command.data == null) {
                Debug.LogError("No data in command");
                return;
            }

            m_queuedCommands.Enqueue(command);
        }
    }
}
