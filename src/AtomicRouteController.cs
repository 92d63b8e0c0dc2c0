/*
 * Batches queued web requests into one POST to the atomic endpoint, then splits the reply back out
 * to each requester. QueueAtomicRequest only stores a Request. DispatchRequest sends everything
 * queued so far under a fresh GUID, keeping that batch in inFlight and any dispatch callback in
 * dispatchCallBacks under the same ID. When the reply arrives, each request's callback gets a
 * clone of the response whose Text holds only the JSON under its own path. Then the dispatch
 * callback runs and the batch is dropped.
 */
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Core;
using Velrilix.Core.Extensions;
using Velrilix.Library.Web;

public class AtomicRouteController : VelrilixController  {
	private List<Request> requests = new List<Request>();
	// Simple dictionary to track called and unfinished requests
	private Dictionary<string, List<Request>> inFlight = new Dictionary<string, List<Request>>();
	/// <summary>
	/// Keyed by the same ID as inFlight; an entry is removed before it is invoked, so each dispatch
	/// callback runs at most once.
	/// </summary>
	private Dictionary<string, System.Action> dispatchCallBacks = new Dictionary<string, System.Action>();

	public void QueueAtomicRequest(
		string path,
		VelrilixRequestType requestType,
		Dictionary<string, object> parameters,
		System.Action<bool, VelrilixRequest> complete = null,
		Dictionary<string, string> headers = null,
		int? maxAttempts = null,
		int? secondsBetweenAttempts = null,
		bool parseJSONResponse = false
	) {
		Request request = new Request(path, requestType, parameters, complete, headers, maxAttempts, secondsBetweenAttempts, parseJSONResponse);
		requests.Add(request);
	}

	public void DispatchRequest(System.Action callback = null) {
		// With nothing queued, no request is sent and the callback runs at once.
		if (requests.Count == 0) {
			if (callback != null) {
				callback();
			}
			return;
		}

		Dictionary<string, object> parameters = new Dictionary<string, object>();
		Dictionary<string, string> headers = null;
		foreach (Request request in requests) {
			// The payload is keyed by path, so two queued requests with the same path keep only
			// the later parameters, and both later read the same slice of the reply.
			parameters[request.path] = request.parameters;
			// Later requests overwrite earlier header values with the same key; headers stays null
			// if no queued request has any.
			mergeHeaders(ref headers, request.headers);
		}

		string requestID = System.Guid.NewGuid().ToString();
		inFlight[requestID] = requests;

		// A new list rather than Clear, because inFlight still holds the old one; requests queued
		// from now on go into the next batch.
		requests = new List<Request>();	

		if (callback != null) {
			dispatchCallBacks[requestID] = callback;
		}

		System.Action<bool, VelrilixRequest> onSuccess = constructOnSuccess(requestID);

		VelrilixWebController.Get().Send(
			BingoPop.Get().userController.Endpoints.Atomic,
			VelrilixRequestType.POST,
			parameters,
			onSuccess,
			headers,
			true
		);
	}

	private void mergeHeaders(ref Dictionary<string, string> headers, Dictionary<string, string> headersToMerge)
	{
		if (headersToMerge == null)
		{
			return;
		}

		if (headers == null)
		{
			headers = new Dictionary<string, string>();
		}

		foreach (KeyValuePair<string, string> kvp in headersToMerge)
		{
			headers[kvp.Key] = kvp.Value;
		}
	}

	private void fireCallbacksForRequest(string requestID, VelrilixRequest velrilixRequest, Request.CallbackType callbackType) {

		if (!inFlight.ContainsKeyAndValueNotNull(requestID)) {
			Debug.Log("AtomicRouteController#fireCallbacksForRequest: called without any inFlight requests.");
			return;
		}

		Dictionary<string, object> jsonResponse = (Dictionary<string, object>) velrilixRequest.json;
		foreach (Request request in inFlight[requestID]) {
			VelrilixRequest requestResponse = constructVelrilixRequestForResponseToRequester(velrilixRequest, request, jsonResponse);
			request.fireCallback(callbackType, requestResponse);
		}

		// Must run before Remove, because fireDispatchCallbackForRequest returns early once the ID
		// is gone from inFlight.
		fireDispatchCallbackForRequest(requestID);
		
		inFlight.Remove(requestID);
	}

	private VelrilixRequest constructVelrilixRequestForResponseToRequester(VelrilixRequest velrilixRequest, Request request, Dictionary<string, object> jsonResponse) {
		object responseToRequest = null;
		// A path missing from the reply, or mapped to null, leaves null, and that null is what
		// gets serialized into Text.
		if (jsonResponse.ContainsKeyAndValueNotNull(request.path)) {
			responseToRequest = jsonResponse[request.path];
		}
		
		VelrilixRequest atomicResponse = velrilixRequest.Clone();
		atomicResponse.Text = Velrilix.Core.JSONHelper.ToJson(responseToRequest);
		return atomicResponse;
	}

	private void fireDispatchCallbackForRequest(string requestID) {
		if (!inFlight.ContainsKeyAndValueNotNull(requestID)) {
			Debug.Log("AtomicRouteController#fireDispatchCallbackForRequest: called without any inFlight requests.");
			return;
		}

		if (dispatchCallBacks.ContainsKeyAndValueNotNull(requestID)) {
			System.Action callback = dispatchCallBacks[requestID];
			dispatchCallBacks.Remove(requestID);
			callback();
		}
	}

	private System.Action<bool, VelrilixRequest> constructOnSuccess(string requestID) {
		return (bool success, VelrilixRequest request) => {
			if (success) {
				fireCallbacksForRequest(requestID, request, Request.CallbackType.Complete);
			} else {
				fireCallbacksForRequest(requestID, request, Request.CallbackType.Error);
			}
		};
	}
}
