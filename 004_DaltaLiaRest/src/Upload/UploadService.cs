/*
 * Builds one WebClient per call with the multipart form's headers and the request's Accept value.
 * It attaches the handlers and starts an asynchronous POST of the form body to the request URL.
 * The client is disposed in its own completion callback, after the caller's handler has run.
 */
using System;
using System.Net;

namespace DaltaLia.Rest.Upload
{
    /// <summary>
    /// Posts the multipart form of a request in the background, reporting progress and completion
    /// the way WebClient does; either handler may be null.
    /// </summary>
    public class UploadService
    {
        public void Upload(RestRequest restRequest, UploadProgressChangedEventHandler progressHandler,
            UploadDataCompletedEventHandler completedHandler)
        {
            WebClient client = new WebClient();
            foreach (var header in restRequest.MultipartFormData.Headers)
            {
                // A header with several values goes out as one comma-joined line.
                client.Headers.Add(header.Key, string.Join(",", header.Value));
            }
            if (restRequest.Accept != null)
            {
                client.Headers.Add(HttpRequestHeader.Accept, restRequest.Accept);
            }
            if (progressHandler != null)
            {
                client.UploadProgressChanged += progressHandler;
            }
            client.UploadDataCompleted += (sender, e) =>
            {
                if (completedHandler != null)
                {
                    completedHandler(sender, e);
                }
                // Disposal comes after the caller's handler, so that handler still sees a live
                // sender.
                client.Dispose();
            };
            // The body is built before the upload starts; only the sending happens in the
            // background.
            byte[] body = restRequest.MultipartFormData.ReadAsByteArrayAsync().Result;
            client.UploadDataAsync(new Uri(restRequest.Url), "POST", body);
        }
    }
}
