// Stand-in for the Unity engine: WWW, a real HTTP GET. The request is made when the object is
// created and is done when the constructor returns, so a coroutine yielding it resumes next frame.
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine
{
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        /// <summary>Setting: a host name the code names, mapped to an address on this machine ("127.0.0.1:port").</summary>
        public static readonly Dictionary<string, string> hostMap = new Dictionary<string, string>();

        public string text { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            var uri = new UriBuilder(url);
            if (hostMap.TryGetValue(uri.Host, out string address))
            {
                string[] parts = address.Split(':');
                uri.Host = parts[0];
                uri.Port = parts.Length > 1 ? int.Parse(parts[1]) : 80;
            }
            var request = new HttpRequestMessage(HttpMethod.Get, uri.Uri);
            if (headers != null)
                foreach (var h in headers)
                    request.Headers.TryAddWithoutValidation(h.Key, h.Value);
            try
            {
                HttpResponseMessage response = client.Send(request);
                text = response.Content.ReadAsStringAsync().Result;
                if (!response.IsSuccessStatusCode)
                    error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                text = string.Empty;
                error = e.Message;
            }
            isDone = true;
        }
    }
}
