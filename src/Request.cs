/*
 * Holds the settings for one web call: path, request type, parameters, headers, optional retry
 * values left null when not given, a JSON parsing flag and a single completion callback.
 * fireCallback reports both outcomes through that callback, passing true for Complete and false
 * for Error along with the VelrilixRequest.
 */
using System;
using System.Collections.Generic;
using Velrilix.Core;
using Velrilix.Library.Web;
using UnityEngine;

public class Request {
    public enum CallbackType {
        Complete,
        Error
    }

    public string path;
    public VelrilixRequestType requestType;
    public Dictionary<string, object> parameters;
    public System.Action<bool, VelrilixRequest> m_onComplete;

    public Dictionary<string, string> headers;

    /// <summary>
    /// These are nullable so an omitted value stays distinct from 0.
    /// </summary>
    public int? maxAttempts;
    public int? secondsBetweenAttempts;
    public bool parseJSONResponse;

    public Request(string path, VelrilixRequestType requestType, Dictionary<string, object> parameters, System.Action<bool, VelrilixRequest> onComplete = null, Dictionary<string, string> headers = null, int? maxAttempts = null, int? secondsBetweenAttempts = null, bool parseJSONResponse = false) {
        this.path = path;
        this.requestType = requestType;
        this.parameters = parameters;
        this.m_onComplete = onComplete;
        this.headers = headers;
        this.maxAttempts = maxAttempts;
        this.secondsBetweenAttempts = secondsBetweenAttempts;
        this.parseJSONResponse = parseJSONResponse;
    }

    /// <summary>
    /// A null callback makes either outcome a no-op, and only a value outside the two enum members
    /// reaches the log branch.
    /// </summary>
    public void fireCallback(CallbackType callbackType, VelrilixRequest velrilixRequest) {
        switch (callbackType) {
        case CallbackType.Complete:
            if (this.m_onComplete == null) {
                break;
            }
            this.m_onComplete(true, velrilixRequest);
            break;

        case CallbackType.Error:
            if (this.m_onComplete == null) {
                break;
            }
            this.m_onComplete(false, velrilixRequest);
            break;

        default:
            Debug.Log("Request#fireCallback: invalid CallbackType");
            break;
        }
    }
}
