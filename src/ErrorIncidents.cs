/*
 * Keeps at most one pending error incident. Throw logs the first incident it receives and stores
 * it, and when RestartOnError is set it starts a restart coroutine on the App instance. Pop hands
 * the stored incident back and clears the slot so that the next incident can be accepted.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.rpc;

public class ErrorIncidents {

	public bool RestartOnError = true;

	public ErrorIncident Incident { get; private set; }

	public void ThrowNonCritical(string localString, string buttonText = null) {
		ErrorIncident incident = new ErrorIncident(0, localString, null);
		incident.FriendlyButtonText = buttonText;
		incident.LogAsError = false;
		Throw (incident);
	}

	public void Throw(ErrorIncident incident) {
		// While an incident is pending, a new one is dropped without logging, and so is a null
		// one.
		if (Incident == null && incident != null) {
            string log = null;
			try {
				log = incident.GetLogString();
			} catch (System.Exception ex) {
				log = "Error generating error log :X "+ex;
			}
			
			if (incident.LogAsError) {
				Logger.Error(incident.ErrorCode, "Error incident: "+log);
			} else {
				Logger.Warn("Error incident: "+log);
			}
			Incident = incident;
			if (RestartOnError) {
				App.Instance.StartCoroutine(RestartTask());
			} else {
				Debug.LogError("RESTART APP (ignored): "+incident.GetLogString());
			}
		}
	}

	private IEnumerator RestartTask() {
		if (Session.Exists) {
			Session.Instance.StopAllCoroutines();
		}
		// The app restarts only after the current frame has finished rendering.
		yield return new WaitForEndOfFrame();
		App.Instance.Restart(null);
	}

	public ErrorIncident Pop() {
		ErrorIncident result = Incident;
		Incident = null;
		return result;
	}

}
