/*
 * Runs a small HTTP server inside a Unity scene, handling every request on the main thread from a
 * coroutine that polls the listener's asynchronous calls once per frame. Each request path has its
 * slashes trimmed and is lowercased, then matched first against bundled resources from
 * WebResourceLoader and then against handlers added through AddHandler. Handlers answer through a
 * callback, possibly frames later, with either text or a redirect. Text and resources are
 * gzip-compressed before being written. Any exception from a listener or stream call closes
 * everything and starts a fresh ListenAndProcess coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using ICSharpCode.SharpZipLib.GZip;
using UnityEngine;

public class WebService : MonoBehaviour
{
    /// <summary>
    /// The server waits for onResponse before serving anything else, so a handler that never calls
    /// it blocks all later requests.
    /// </summary>
    public delegate void RequestHandlerDelegate(Dictionary<string, string> parameters, Action<RequestHandlerResponse> onResponse);
    const string HOST = "http://localhost:8080/";

    /// <summary>
    /// Keys are stored lowercased and matched against lowercased request paths.
    /// </summary>
    Dictionary<string, RequestHandlerDelegate> requestHandlers = new Dictionary<string, RequestHandlerDelegate>();
    HttpListener listener;
    /// <summary>
    /// Holds the response in progress so RestartOnException can close it when a step fails.
    /// </summary>
    HttpListenerResponse response;

    WebResourceLoader resourceLoader;

    /// <summary>
    /// If both are set, ResponseData wins; if neither is set, the response is closed with no body.
    /// </summary>
    public class RequestHandlerResponse
    {
        public string ResponseData;
        public string RedirectUrl;
    }

    private void Awake()
    {
        resourceLoader = this.gameObject.AddComponent<WebResourceLoader>();
        StartCoroutine(ListenAndProcess());
    }

    public void AddHandler(string request, RequestHandlerDelegate handler)
    {
        // Lowercasing makes registration case-insensitive, so "Foo" and "foo" collide; the first
        // handler is kept and the second only logs an error.
        request = request.ToLower();
        if (requestHandlers.ContainsKey(request) == true)
        {
            Debug.LogError(string.Format("There is a handler already registered for request '{0}'", request));
            return;
        }

        requestHandlers[request] = handler;
    }

    private IEnumerator ListenAndProcess()
    {
        bool success = false;
        bool handled = false;
        
        // On failure RestartOnException has already started a replacement coroutine, so this one
        // just ends.
        success = RestartOnException(() =>
        {
            listener = new HttpListener();
            listener.Prefixes.Add(HOST);
            listener.Start();
        });

        if (success == false)
        {
            yield break;
        }

        Debug.Log("Web server listening on " + HOST);

        while (true)
        {
            IAsyncResult result = null;
            success = RestartOnException(() =>
            {
                result = listener.BeginGetContext(null, null);
            });

            if (success == false)
            {
                yield break;
            }

            // Polling IsCompleted each frame, instead of passing a callback, keeps all request
            // handling on Unity's main thread.
            while (result.IsCompleted == false)
            {
                yield return null;
            }

            HttpListenerContext context = null;
            success = RestartOnException(() =>
            {
                context = listener.EndGetContext(result);
            });

            if (success == false)
            {
                yield break;
            }

            handled = false;
            HttpListenerRequest request = context.Request;
            response = context.Response;
            // For example "/Foo/Bar/" becomes "foo/bar", and the root "/" becomes the empty
            // string, which matches a handler registered under "".
            string requestUrl = context.Request.Url.AbsolutePath.Trim(new[] { '/' }).ToLower();
            RequestHandlerDelegate handler = null;
            // A bundled resource takes priority over a handler registered for the same path.
            var resource = resourceLoader.Load(requestUrl);
            byte[] payload = null;
            if (resource != null)
            {
                payload = resource;
                handled = true;
            }
            else if (requestHandlers.TryGetValue(requestUrl, out handler) == true)
            {
                RequestHandlerResponse handlerResponse = null;
                var parameters = new Dictionary<string, string>();
                // QueryString groups repeated keys into one entry with comma-joined values, so Add
                // cannot meet a duplicate key; entries with a null key are skipped.
                for (int i = 0; i < request.QueryString.Count; ++i)
                {
                    if (request.QueryString.GetKey(i) != null)
                    {
                        parameters.Add(request.QueryString.GetKey(i), request.QueryString.Get(i));
                    }
                }
                // A handler that throws is answered with the exception text, and handled is set so
                // the wait below is skipped.
                try
                {
                    handler(parameters, (resp) =>
                    {
                        handled = true;
                        handlerResponse = resp;
                    });
                }
                catch (Exception e)
                {
                    Debug.LogWarning(e);
                    payload = GetBytes("ERROR: Exception thrown:" + e);
                    handled = true;
                }
                // Yields frame by frame until the handler's callback sets handled.
                while (handled == false)
                {
                    yield return null;
                }
                if (handlerResponse != null)
                {
                    if (handlerResponse.ResponseData != null)
                    {
                        payload = GetBytes(handlerResponse.ResponseData);
                    }
                    else if (handlerResponse.RedirectUrl != null)
                    {
                        // A redirect leaves payload null, so no body is written before the
                        // response is closed.
                        response.Redirect(handlerResponse.RedirectUrl);
                    }
                }
            }

            // Reached only when neither a resource nor a handler matched the path.
            if (handled == false)
            {
                payload = GetBytes("ERROR: Unknown request");
            }

            if (payload != null)
            {
                byte[] compressedPayload = null;
                // Disposing the gzip stream first finishes the compressed data; ToArray still
                // works after the MemoryStream has been closed.
                using (var ms = new MemoryStream())
                {
                    using (var gzip = new GZipOutputStream(ms))
                    {
                        gzip.Write(payload, 0, payload.Length);
                        gzip.Flush();
                    }
                    compressedPayload = ms.ToArray();
                }

                IAsyncResult writeTask = null;
                // The header has to be set before the body write starts, because headers go out
                // with the first bytes.
                response.AddHeader("Content-Encoding", "gzip");
                success = RestartOnException(() =>
                {
                    writeTask = response.OutputStream.BeginWrite(compressedPayload, 0, compressedPayload.Length, null, null);
                });
                if (success == false)
                {
                    yield break;
                }

                while (writeTask.IsCompleted == false)
                {
                    yield return null;
                }
                success = RestartOnException(() =>
                {
                    response.OutputStream.EndWrite(writeTask);
                });

                if (success == false)
                {
                    yield break;
                }
            }

            // Closing sends the response, including redirects and bodiless replies, before the
            // loop waits for the next request.
            response.Close();
        }
    }

    /// <summary>
    /// Returns true if the action ran; on an exception it closes the current response, stops the
    /// listener, stops every coroutine on this component (including the caller) and starts a new
    /// ListenAndProcess, then returns false so the caller can exit.
    /// </summary>
    private bool RestartOnException(Action action)
    {
        var success = false;
        try
        {
            action();
            success = true;
        }
        catch (Exception e)
        {
            Debug.LogWarningFormat("An error occurred in the web server. Restarting... ({0})", e);
            if (response != null)
            {
                response.Close();
                response = null;
            }
            if (listener != null)
            {
                listener.Stop();
            }
            StopAllCoroutines();
            StartCoroutine(ListenAndProcess());
        }

        return success;
    }
    
    private byte[] GetBytes(string str)
    {
        // ASCII encoding turns each non-ASCII character into '?'.
        return System.Text.Encoding.ASCII.GetBytes(str);
    }
}
