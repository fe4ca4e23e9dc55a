// Stand-in for BestHTTP's request: real HTTP via System.Net.Http; the reply reaches the callback on the main thread.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using BestHTTP.Forms;
using UnityEngine;
using UnityEngine.Networking;

namespace BestHTTP
{
    public enum HTTPMethods { Get, Post }

    /// <summary>
    /// BestHTTP also has Queued, Aborted, ConnectionTimedOut and TimedOut; this stub has only these
    /// four, so every failure, a timeout included, ends as Error.
    /// </summary>
    public enum HTTPRequestStates { Initial, Processing, Finished, Error }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    /// <summary>Yieldable in a coroutine: it waits until the reply has been handed to the callback.</summary>
    public class HTTPRequest : IEnumerator
    {
        readonly List<HTTPFieldData> fields = new List<HTTPFieldData>();
        readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public Uri Uri { get; set; }
        public HTTPMethods MethodType { get; set; }
        public OnRequestFinishedDelegate Callback { get; set; }
        public HTTPRequestStates State { get; private set; }
        public Exception Exception { get; private set; }
        public HTTPResponse Response { get; private set; }

        public HTTPRequest(Uri uri) : this(uri, HTTPMethods.Get, null) { }

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback) { }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            Callback = callback;
        }

        public void AddField(string fieldName, string value) => fields.Add(new HTTPFieldData { Name = fieldName, Text = value });

        public void AddBinaryData(string fieldName, byte[] content, string fileName, string mimeType) =>
            fields.Add(new HTTPFieldData { Name = fieldName, Binary = content, FileName = fileName, MimeType = mimeType });

        public void SetHeader(string name, string value) => headers[name] = value;

        public List<HTTPFieldData> GetFormFields() => new List<HTTPFieldData>(fields);

        public void ClearForm() => fields.Clear();

        public HTTPRequest Send()
        {
            // The transfer starts at once on a background task instead of being queued through a
            // request manager as in BestHTTP.
            State = HTTPRequestStates.Processing;
            Response = null;
            Exception = null;
            _ = Transfer();
            return this;
        }

        async Task Transfer()
        {
            HTTPResponse response = null;
            Exception error = null;
            try
            {
                var method = MethodType == HTTPMethods.Post ? HttpMethod.Post : HttpMethod.Get;
                using (var message = WebRedirect.Request(method, Uri.OriginalString))
                {
                    foreach (var h in headers)
                        if (!h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                            message.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    message.Content = BuildForm();
                    using (var reply = await WebRedirect.client.SendAsync(message))
                        response = new HTTPResponse((int)reply.StatusCode, reply.ReasonPhrase, await reply.Content.ReadAsByteArrayAsync());
                }
            }
            catch (Exception e)
            {
                error = e;
            }
            Engine.RunOnMainThread(() =>
            {
                Response = response;
                Exception = error;
                State = error == null ? HTTPRequestStates.Finished : HTTPRequestStates.Error;
                Callback?.Invoke(this, response);
            });
        }

        /// <summary>Fields only: url-encoded; any binary data: multipart with the files. A GET sends its form too.</summary>
        HttpContent BuildForm()
        {
            if (fields.Count == 0) return null;
            if (!fields.Any(f => f.Binary != null))
                return new FormUrlEncodedContent(fields.Select(f => new KeyValuePair<string, string>(f.Name, f.Text)));
            var form = new MultipartFormDataContent();
            foreach (var f in fields)
            {
                if (f.Binary == null)
                {
                    form.Add(new StringContent(f.Text ?? ""), f.Name);
                    continue;
                }
                var file = new ByteArrayContent(f.Binary);
                file.Headers.ContentType = MediaTypeHeaderValue.Parse(f.MimeType ?? "application/octet-stream");
                form.Add(file, f.Name, f.FileName ?? f.Name);
            }
            return form;
        }

        public object Current => null;

        public bool MoveNext() => State == HTTPRequestStates.Processing;

        public void Reset() { }
    }
}

namespace BestHTTP.Forms
{
    /// <summary>One form field: a text value, or binary data with its file name and mime type.</summary>
    public class HTTPFieldData
    {
        public string Name { get; set; }
        public string Text { get; set; }
        public byte[] Binary { get; set; }
        public string FileName { get; set; }
        public string MimeType { get; set; }
    }
}
