// Stand-in for Unity's UnityWebRequest (UnityWebRequest module): real HTTP through HttpClient.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    // Failures never throw: they become error with isNetworkError (no answer) or isHttpError (status 400 and up).
    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient client = new HttpClient();

        private readonly HttpRequestMessage request;
        private long responseCode;

        private UnityWebRequest(HttpRequestMessage request)
        {
            this.request = request;
        }

        public bool isNetworkError { get; private set; }

        public bool isHttpError
        {
            get { return responseCode >= 400; }
        }

        public string error { get; private set; }

        public static UnityWebRequest Put(string uri, byte[] bodyData)
        {
            var message = new HttpRequestMessage(HttpMethod.Put, uri);
            message.Content = new ByteArrayContent(bodyData);
            return new UnityWebRequest(message);
        }

        // Releases the request and its body.
        public void Dispose()
        {
            request.Dispose();
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            return new UnityWebRequestAsyncOperation(this, Task.Run(() => client.SendAsync(request)));
        }

        // Called on the main thread once the request task has finished.
        internal void Finish(Task<HttpResponseMessage> task)
        {
            if (task.IsCompletedSuccessfully)
            {
                using (HttpResponseMessage response = task.Result)
                {
                    responseCode = (long)response.StatusCode;
                    if (isHttpError)
                    {
                        error = "HTTP/" + response.Version + " " + responseCode + " " + response.ReasonPhrase;
                    }
                }
            }
            else
            {
                isNetworkError = true;
                error = task.Exception != null ? task.Exception.GetBaseException().Message : "Request timeout";
            }
        }
    }
}
