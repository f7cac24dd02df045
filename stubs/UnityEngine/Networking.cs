// Stand-in for the Unity engine's web requests: the HTTP is handed on to System.Net.Http and the
// request completes as an AsyncOperation that a coroutine waits on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError }

        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        static readonly List<Task> pending = new List<Task>();
        string uri, body, contentType;

        public Result result { get; private set; }
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Post(string uri, string postData, string contentType) =>
            new UnityWebRequest { uri = uri, body = postData, contentType = contentType };

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var task = Send();
            pending.Add(task);
            return new UnityWebRequestAsyncOperation(task);
        }

        async Task Send()
        {
            try
            {
                var response = await client.PostAsync(uri, new StringContent(body, Encoding.UTF8, contentType));
                downloadHandler.text = await response.Content.ReadAsStringAsync();
                result = response.IsSuccessStatusCode ? Result.Success : Result.ProtocolError;
                if (!response.IsSuccessStatusCode) error = "HTTP/1.1 " + (int)response.StatusCode;
            }
            catch (Exception e)
            {
                result = Result.ConnectionError;
                error = e.Message;
            }
        }

        // Each frame waits for the requests in flight, up to two seconds of real time, so answers
        // arrive on the next frame whatever the machine's speed; a silent server lets frames go on.
        internal static void WaitPending()
        {
            Task.WhenAll(pending).Wait(TimeSpan.FromSeconds(2));
            pending.Clear();
        }
    }

    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        readonly Task task;
        internal UnityWebRequestAsyncOperation(Task task) => this.task = task;
        public override bool isDone => task.IsCompleted;
    }
}
