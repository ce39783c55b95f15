/*
 * Event names used as tracking keys, and a sender that requests a single tracking address in the
 * background and only logs when it fails.
 */
using UnityEngine;

namespace Adman
{
    // Sends one tracking address at a time; the banner hands over the addresses of each event.
    public class AdmanStat
    {
        public const string Impression = "impression";
        public const string Start = "start";
        public const string FirstQuartile = "firstQuartile";
        public const string Midpoint = "midpoint";
        public const string ThirdQuartile = "thirdQuartile";
        public const string Complete = "complete";
        public const string Click = "click";

        MonoBehaviour parent;

        public AdmanStat(MonoBehaviour parent)
        {
            this.parent = parent;
        }

        public AdmanStat(MonoBehaviour parent, AdmanStatData data) : this(parent)
        {
        }

        public void Send(string url)
        {
            // Each address gets its own loader, so several sends can run at the same time.
            Loader loader = new Loader(parent);
            // Success is ignored; a failure is only logged together with its address.
            loader.OnFail += delegate(string msg) { Debug.Log("AdmanStat, " + url + ": " + msg); };
            loader.Get(url);
        }
    }
}
