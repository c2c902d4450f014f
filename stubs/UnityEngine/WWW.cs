// Stand-in for the engine's WWW and WWWForm: a real HTTP POST of the form's fields. A coroutine
// that yields it waits until the reply is in.
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
    }

    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient Client = new HttpClient { Timeout = System.TimeSpan.FromSeconds(10) };
        readonly Task _request;

        public WWW(string url, WWWForm form)
        {
            _request = Send(url, form);
        }

        async Task Send(string url, WWWForm form)
        {
            try
            {
                using (var reply = await Client.PostAsync(url, new FormUrlEncodedContent(form.fields)))
                {
                    text = await reply.Content.ReadAsStringAsync();
                    if (!reply.IsSuccessStatusCode) error = (int)reply.StatusCode + " " + reply.ReasonPhrase;
                }
            }
            catch (System.Exception e)
            {
                error = e.GetBaseException().Message;
                text = "";
            }
        }

        public string text { get; private set; }
        public string error { get; private set; }
        public bool isDone => _request.IsCompleted;

        public override bool keepWaiting
        {
            get
            {
                // Blocks the calling thread for up to ten seconds, whereas the engine's WWW never
                // blocks and is checked again on the next frame.
                _request.Wait(System.TimeSpan.FromSeconds(10));
                return !isDone;
            }
        }
    }
}
