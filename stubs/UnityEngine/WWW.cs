// Stand-in for Unity's WWW and WWWForm: a real HTTP request through HttpClient. UNITY_WWW_BASE, when set, sends every request to that scheme, host and port.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
    }

    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<HttpResponseMessage> request;
        bool finished;

        public string url { get; }
        public string error { get; private set; }
        public byte[] bytes { get; private set; } = new byte[0];
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            try
            {
                Uri target = Redirect(new Uri(url));
                request = form == null
                    ? client.GetAsync(target)
                    : client.PostAsync(target, new FormUrlEncodedContent(form.fields));
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        static Uri Redirect(Uri uri)
        {
            string setting = Environment.GetEnvironmentVariable("UNITY_WWW_BASE");
            if (string.IsNullOrEmpty(setting)) return uri;
            Uri local = new Uri(setting);
            return new UriBuilder(uri) { Scheme = local.Scheme, Host = local.Host, Port = local.Port }.Uri;
        }

        // The coroutine that yields this resumes once the answer is in.
        internal void Finish()
        {
            if (request == null || finished) return;
            finished = true;
            try
            {
                HttpResponseMessage response = request.GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                else bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                error = e.InnerException?.Message ?? e.Message;
            }
        }

        // Its size is read from the PNG header.
        public Texture2D texture
        {
            get
            {
                Finish();
                bool png = bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G';
                return png ? new Texture2D(BigEndian(16), BigEndian(20)) : new Texture2D(8, 8);
            }
        }

        int BigEndian(int at) { return bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3]; }
    }
}
