// Stand-in for Unity's UnityWebRequestAsyncOperation: done when the HTTP request has finished.
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        private readonly UnityWebRequest webRequest;
        private readonly Task<HttpResponseMessage> task;
        private bool finished;

        internal UnityWebRequestAsyncOperation(UnityWebRequest webRequest, Task<HttpResponseMessage> task)
        {
            this.webRequest = webRequest;
            this.task = task;
        }

        // Polled by the waiting coroutine on the main thread; the result is copied in there.
        internal override bool CheckDone()
        {
            if (!finished && task.IsCompleted)
            {
                finished = true;
                webRequest.Finish(task);
            }
            return finished;
        }
    }
}
