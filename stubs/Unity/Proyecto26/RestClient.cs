// Stand-in for Proyecto26 RestClient (REST over HTTP): real requests with HttpClient, promises settled on the frame loop.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using RSG;
using UnityEngine;

namespace Proyecto26
{
    public class RequestHelper
    {
        public string Uri { get; set; }
        public string Method { get; set; }
        public int? Timeout { get; set; }
        public string ContentType { get; set; }
        public Dictionary<string, string> Headers { get; set; }
        public string BodyString { get; set; }
    }

    public class ResponseHelper
    {
        public long StatusCode { get; internal set; }
        public string Error { get; internal set; }
        public string Text { get; internal set; }
    }

    public static class RestClient
    {
        private static HttpClient m_Client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        public static IPromise<ResponseHelper> Request(RequestHelper options)
        {
            var promise = new Promise<ResponseHelper>();
            Send(options, promise);
            return promise;
        }

        // A non-2xx answer or a failed request rejects with an exception whose message is the error, as the library does.
        private static async void Send(RequestHelper options, Promise<ResponseHelper> promise)
        {
            var timeout = new CancellationTokenSource();
            try
            {
                var request = new HttpRequestMessage(new HttpMethod(options.Method ?? "GET"), options.Uri);
                if (options.BodyString != null)
                {
                    request.Content = new StringContent(options.BodyString, Encoding.UTF8);
                    request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(options.ContentType ?? "application/json");
                }
                foreach (var header in options.Headers ?? new Dictionary<string, string>())
                {
                    if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value))
                    {
                        request.Content?.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }
                if (options.Timeout > 0)
                {
                    timeout.CancelAfter(TimeSpan.FromSeconds(options.Timeout.Value));
                }
                var response = await m_Client.SendAsync(request, timeout.Token);
                var text = await response.Content.ReadAsStringAsync(timeout.Token);
                int code = (int)response.StatusCode;
                if (!response.IsSuccessStatusCode)
                {
                    throw new HttpRequestException(string.Format("HTTP/1.1 {0} {1}", code, response.ReasonPhrase));
                }
                EngineHost.Post(() => promise.Resolve(new ResponseHelper { StatusCode = code, Text = text }));
            }
            catch (Exception e)
            {
                string error = timeout.IsCancellationRequested ? "Request timeout" : e.Message;
                // Here the rejection is a plain Exception that carries only the message, while the
                // library rejects with its RequestException, which also carries the status code
                // and the server's response text.
                EngineHost.Post(() => promise.Reject(new Exception(error)));
            }
        }
    }
}
