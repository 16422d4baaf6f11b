// Stand-in for Unity's WWW: makes the real request with .NET's HTTP client and is waited on as a
// yield instruction until it ends (in an error, where there is no network, which it prints).
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private readonly Task<string> request;
        private bool reported;

        public WWW(string url)
        {
            this.url = url;
            request = client.GetStringAsync(url);
        }

        public string url { get; }

        public bool isDone
        {
            get { return request.IsCompleted; }
        }

        public override bool keepWaiting
        {
            get
            {
                if (!isDone)
                {
                    return true;
                }
                if (request.IsFaulted && !reported)
                {
                    reported = true;
                    Console.WriteLine("WWW: " + url + " failed: " + error);
                }
                return false;
            }
        }

        public string error
        {
            get { return request.IsFaulted ? request.Exception.GetBaseException().Message : null; }
        }

        public string text
        {
            get { return request.IsCompletedSuccessfully ? request.Result : ""; }
        }

        public void Dispose()
        {
        }
    }
}
