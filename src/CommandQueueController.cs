/*
 * Fetches commands from the server, holds them in a FIFO queue and hands them one at a time to a
 * processor from the factory. A query clears the queue, parses the response into commands and
 * starts processing. AddCommand starts processing only when the queue was empty. Nothing here
 * moves to the next command after a processor returns normally, so each processor must call
 * ProcessNextCommand itself; unknown or throwing commands are reported to analytics and skipped.
 * Initialize must run first, since it creates the queue and the factory.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using fastJSON;

using Velrilix.Core;
using Velrilix.Core.Extensions;

using Velrilix.Library.Web;

public class CommandQueueController : VelrilixController
{

    private Queue<QueuedCommand> queuedCommands;

    private CommandProcessorFactory commandProcessorFactory;

    /// <summary>
    /// Lock object held around the enqueue in AddCommand and the dequeue in ProcessNextCommand.
    /// </summary>
    private System.Object queueLock = new System.Object();

    public CommandQueueController ()
    {
    }

    //Use this for initialization
    public override void Initialize()
    {
        queuedCommands = new Queue<QueuedCommand>();
        commandProcessorFactory = new CommandProcessorFactory(this);
    }

    public void QueryCommands()
    {
        // Without network the query is skipped and the current queue is left as it is.
        if(!BingoPop.Get().m_networkStatus.IsNetworkAvailable()) {
            return;
        }

        if(string.IsNullOrEmpty(BingoPop.Get().userController.Endpoints.CommandQueue.Query))
        {
            Debug.Log("CommandQueueController: Query url was null or empty!");
            return;
        }

        // Unprocessed commands are dropped here; the server response refills the queue in
        // OnQueryCommandsSuccess.
        queuedCommands.Clear();

        VelrilixWebController.Get().Send(BingoPop.Get().userController.Endpoints.CommandQueue.Query, VelrilixRequestType.GET, new Dictionary<string, object>(), OnQueryCommandsSuccess, null, true);
    }

    public void AddCommand(QueuedCommand command)
    {
        bool processCommand = false;

        lock(queueLock)
        {
            // A command is dequeued before its processor runs, so an empty queue here can still
            // mean another command is mid-processing, and the new one starts at once.
            processCommand = queuedCommands.Count == 0;
            queuedCommands.Enqueue(command);
        }

        if(processCommand)
        {
            ProcessNextCommand();
        }
    }

    public void ProcessNextCommand()
    {
        if(queuedCommands.Count == 0)
        {
            return;
        }

        QueuedCommand command = null;

        lock(queueLock)
        {
            command = queuedCommands.Dequeue();
        }

        CommandProcessorBase commandProcessor = commandProcessorFactory.GetProcessorForCommand(command);
        // An unknown command is reported and skipped without being acknowledged; each skipped
        // command adds one level of recursion.
        if(commandProcessor == null)
        {
            Debug.Log("CommandQueueController: Unknown command (" + command.name + "). Skipping command moving to next.");

            Dictionary<string, object> analyticsParameters = new Dictionary<string, object>();
            analyticsParameters.Add("command_id", command.id);
            BingoPop.Get().analytics.SendLegacyLog("command_queue", "unknown_command", analyticsParameters);

            ProcessNextCommand();
            return;
        }

        try
        {
            commandProcessor.Process();
        }
        catch(Exception e)
        {
            Debug.Log("There was a problem processing the command [" + command.name + "] Ex:" + e.Message);
            Dictionary<string, object> analyticsParameters = new Dictionary<string, object>();
            analyticsParameters.Add("command_id", command.id);
            BingoPop.Get().analytics.SendLegacyLog("command_queue", "bad_command", analyticsParameters);
            // A command that throws is likewise not acknowledged here; processing continues with
            // the next one.
            ProcessNextCommand();
        }
    }

    public void AcknowledgeCommand(QueuedCommand command, bool queueForAtomic = false)
    {
        // A missing acknowledge URL is only logged; the request is still made.
        if(string.IsNullOrEmpty(BingoPop.Get().userController.Endpoints.CommandQueue.Acknowledge))
        {
            Debug.Log("CommandQueueController: Query url was null or empty!");
        }

        Dictionary<string, object> data = new Dictionary<string, object>
        {
            {"command_id", command.id}
        };

        // With queueForAtomic the acknowledgement is queued on the atomic route controller instead
        // of being sent directly; the inventory processors dispatch that route afterwards.
        if(queueForAtomic)
        {
            BingoPop.Get().atomicRouteController.QueueAtomicRequest(BingoPop.Get().userController.Endpoints.CommandQueue.Acknowledge, VelrilixRequestType.POST, data, OnAcknowledgeSuccess);
        }
        else
        {
            VelrilixWebController.Get().Send(BingoPop.Get().userController.Endpoints.CommandQueue.Acknowledge, VelrilixRequestType.POST, data, OnAcknowledgeSuccess);
        }
    }

    private void OnQueryCommandsSuccess(bool success, VelrilixRequest request)
    {
        if(success)
        {
            if(request.json == null)
            {
                return;
            }

            // The response body is cast to a list of JSON objects; each one is parsed and, if
            // valid, enqueued.
            foreach(Dictionary<string, object> node in (List<object>)request.json)
            {
                ParseCommand(node);
            }

            // Processing starts only after the whole response is parsed, so commands run in
            // response order.
            ProcessNextCommand();
        }
        else
        {
            Debug.Log("CommandQueueController: Request failed " + request.Error + " url " + request.m_Url);
        }
    }

    private void OnAcknowledgeSuccess(bool success, VelrilixRequest request)
    {
        if(success)
        {
            Debug.Log("CommandQueueController: ACK success");
        }
        else
        {
            Debug.Log("CommandQueueController: ACK Request failed " + request.Error + " url " + request.m_Url);
        }
    }

    private void ParseCommand(Dictionary<string, object> node)
    {
        QueuedCommand command = new QueuedCommand();

        // Nodes without a non-negative id, a non-empty name or a data field are dropped without
        // logging.
        command.id = node.AsInt("id", -1);
        if(command.id < 0)
        {
            return;
        }

        command.name = node.AsString("name", string.Empty);
        if(string.IsNullOrEmpty(command.name))
        {
            return;
        }


        try
        {
            if(node.ContainsKey("data"))
            {
                // The data field is serialized back to a JSON string; processors parse it again
                // with JSONHelper.ParseLegacy.
                command.data = JSON.ToJSON(node["data"]);
            }
            else
            {
                return;
            }
        }
        catch(Exception e)
        {
            Debug.Log("CommandQueueController: Command parsing failed " + e.Message);
            return;
        }

        command.multiUser = node.AsBool("multi_user", false);

        // Enqueued without starting processing; OnQueryCommandsSuccess starts it after the loop.
        queuedCommands.Enqueue(command);
    }
}
