// Stand-in for Unity's WWW and WWWForm (a real form-urlencoded HTTP POST in the background, through
// System.Net.Http), and for the namespace UnityEngine.Networking, which Globals.cs imports and uses
// nothing from.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
    }

    /// <summary>`yield return` it in a coroutine to wait until the request is done.</summary>
    public sealed class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        volatile bool m_Done;
        string m_Error, m_Text = "";
        readonly Task m_Request;

        /// <summary>Starts the POST at once; error stays null on success and holds the message when the
        /// server is unreachable or answers with an error status.</summary>
        public WWW(string url, WWWForm form)
        {
            var content = new FormUrlEncodedContent(form.fields);
            m_Request = Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage response = await client.PostAsync(url, content))
                    {
                        m_Text = await response.Content.ReadAsStringAsync();
                        if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    m_Error = e.Message;
                }
                m_Done = true;
            });
        }

        public bool isDone { get { return m_Done; } }
        public string error { get { return m_Done ? m_Error : null; } }
        public string text { get { return m_Done ? m_Text : ""; } }
        /// <summary>Frames are simulated, not timed, so a coroutine waiting on the request waits for
        /// the network here (30 s at most), and runs on in the next frame, as in a real-time frame.</summary>
        public override bool keepWaiting { get { m_Request.Wait(TimeSpan.FromSeconds(30)); return !m_Done; } }
    }
}

namespace UnityEngine.Networking
{
    /// <summary>Only makes the namespace exist; nothing calls UnityWebRequest, so it has no members.</summary>
    public sealed class UnityWebRequest
    {
        UnityWebRequest() { }
    }
}
