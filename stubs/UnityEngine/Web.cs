// Stand-in for the Unity engine's WWW and UnityWebRequest: a real HTTP GET (one shared HttpClient, which honours http_proxy), polled by the coroutine that yields it.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    internal sealed class HttpJob
    {
        /// <summary>
        /// Requests here fail after 20 seconds, unlike Unity's UnityWebRequest, whose timeout
        /// defaults to 0, meaning no limit.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        private volatile bool finished;
        public string text = "";
        public string error;

        public bool done => finished;

        public static HttpJob Start(string url)
        {
            var job = new HttpJob();
            Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage r = await client.GetAsync(url))
                    {
                        job.text = await r.Content.ReadAsStringAsync();
                        if (!r.IsSuccessStatusCode) job.error = "HTTP/1.1 " + (int)r.StatusCode + " " + r.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    job.error = e.GetBaseException().Message;
                }
                job.finished = true;
            });
            return job;
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly HttpJob job;

        public WWW(string url)
        {
            this.url = url;
            job = HttpJob.Start(url);
        }

        public string url { get; private set; }
        public bool isDone => job.done;
        public string text => job.done ? job.text : "";
        public string error => job.done ? job.error : null;
        public override bool keepWaiting => !job.done;
        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        internal HttpJob job;

        public UnityWebRequest(string url)
        {
            this.url = url;
            downloadHandler = new DownloadHandler(this);
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);

        public string url { get; set; }
        public DownloadHandler downloadHandler { get; private set; }
        public bool isDone => job != null && job.done;
        public string error => isDone ? job.error : null;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // A second call reuses the running job and returns a new operation, unlike Unity,
            // which throws when a request is sent twice.
            if (job == null) job = HttpJob.Start(url);
            return new UnityWebRequestAsyncOperation(this);
        }

        public void Dispose() { }
    }

    public class DownloadHandler
    {
        private readonly UnityWebRequest request;

        internal DownloadHandler(UnityWebRequest request) => this.request = request;

        public string text => request.isDone ? request.job.text : null;
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) => webRequest = request;

        public UnityWebRequest webRequest { get; private set; }
        public override bool isDone => webRequest.isDone;
    }
}
