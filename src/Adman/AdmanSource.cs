/*
 * Ad sources fetch an ad and report it through OnSuccess or OnFail. The base request fails at
 * once. The second source downloads a VAST XML document for the app id, keeps any cookie the
 * server sets and parses the text with the inherited ParseXml. Loader runs one download as a
 * coroutine on the host behaviour and raises success with the finished request or failure with its
 * error text.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Adman
{
    public class AdmanSource : IAdmanSource
    {
        /// <summary>
        /// Static, so the last cookie received is shared by all sources.
        /// </summary>
        protected static string cookie;
        protected MonoBehaviour parent;

        public event OnSuccessDelegate OnSuccess;
        public event OnErrorDelegate OnFail;

        public AdmanSource(MonoBehaviour parent)
        {
            this.parent = parent;
        }

        public virtual void Request(AdmanId id, UserId userId, string preview)
        {
            // Subclasses override this; the base only reports a failure.
            Fail("no request");
        }

        protected void Success(AdmanData data)
        {
            if (OnSuccess != null)
                OnSuccess(data);
        }

        protected void Fail(string msg)
        {
            if (OnFail != null)
                OnFail(msg);
        }

        protected void SetCookie(WWW www)
        {
            // The header is copied only when present; otherwise the earlier cookie stays.
            if (www.responseHeaders.ContainsKey("SET-COOKIE"))
                cookie = www.responseHeaders["SET-COOKIE"];
        }
    }

    // The second source: the same kind of VAST document from the second ad address.
    public class MailruSource : DalrarelSource
    {
        private static readonly string Tag = "MailruSource";

        public MailruSource(MonoBehaviour parent) : base(parent)
        {
        }

        public override void Request(AdmanId admanId, UserId userId, String preview)
        {
            string url = "http://" + AdmanConst.MailruAdDomain + "/vast/" + admanId.appId + ".xml";
            Debug.Log(Tag + ", " + url);

            Loader loader = new Loader(parent);
            loader.OnSuccess += delegate(WWW www)
            {
                SetCookie(www);
                // A parse exception becomes a failure carrying the exception text, instead of
                // escaping the download callback.
                try
                {
                    Success(ParseXml(www.text));
                }
                catch (Exception e)
                {
                    Fail(Tag + ", request failed: " + e);
                }
            };
            // Download errors are passed on as they are, without the tag.
            loader.OnFail += Fail;
            loader.Get(url);
        }
    }

    public class Loader
    {
        MonoBehaviour parent;

        public event Action<WWW> OnSuccess;
        public event OnErrorDelegate OnFail;

        public Loader(MonoBehaviour parent)
        {
            this.parent = parent;
        }

        public void Get(string url)
        {
            parent.StartCoroutine(Load(url));
        }

        IEnumerator Load(string url)
        {
            WWW www = new WWW(url);
            // Waits until the download has finished.
            yield return www;
            // A null or empty error means the download succeeded.
            if (String.IsNullOrEmpty(www.error))
            {
                if (OnSuccess != null)
                    OnSuccess(www);
            }
            else if (OnFail != null)
                OnFail(www.error);
        }
    }
}
