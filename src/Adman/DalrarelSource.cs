/*
 * Fetches an ad description over HTTP and turns it into AdmanData for the AdmanSource base.
 * Request builds a URL from the app id and an optional preview value, then hands it to a Loader.
 * On success the response cookie is stored and the body is parsed as XML through VastXml. The
 * parsed result goes to Success, while parse exceptions and loader errors go to Fail. ParseJson is
 * an older path that maps a JSON payload to the same AdmanData shape.
 */
using System;
using System.Xml;
using UnityEngine;

namespace Adman
{
    public class DalrarelSource : AdmanSource
    {
        private static readonly string Tag = "DalrarelSource";
        private static readonly string Url = "http://" + AdmanConst.ValleroAdDomain + "/web/";

        public DalrarelSource(MonoBehaviour parent) : base(parent)
        {
        }

        [ObsoleteAttribute("JSON api deprecated, use VAST instead.")]
        private AdmanData ParseJson(JSONObject data)
        {
            // A true empty flag yields null rather than an AdmanData with no fields.
            if (data.HasField(AdmanConst.KEY_EMPTY) && IAdman.GetBool(data, AdmanConst.KEY_EMPTY))
            {
                return null;
            }

            string textData = null;
            AdmanBannerData bannerData = null;
            AdmanSoundData soundData = null;
            AdmanStatData statData = new AdmanStatData();

            {
                JSONObject items = data.GetField(AdmanConst.KEY_ITEMS);
                // Items are read in order, so a later item of the same type overwrites an earlier
                // one.
                for (int i = 0; i < items.list.Count; i++)
                {
                    JSONObject item = items.list[i];

                    string type = item.GetField(AdmanConst.KEY_TYPE).str;
                    if (AdmanConst.TYPE_TEXT.Equals(type))
                    {
                        textData = item.GetField(AdmanConst.KEY_TEXT).str;
                    }
                    else if (AdmanConst.TYPE_AUDIO.Equals(type))
                    {
                        soundData = new AdmanSoundData(
                            item.GetField(AdmanConst.KEY_SRC).str,
                            IAdman.GetJsonInt(item, AdmanConst.KEY_DURATION)
                        );
                    }
                    else if (AdmanConst.TYPE_IMAGE.Equals(type))
                    {
                        int width = IAdman.GetJsonInt(item, AdmanConst.KEY_WIDTH);
                        int height = IAdman.GetJsonInt(item, AdmanConst.KEY_HEIGHT);
                        // Only 640x640 images become a banner; an image of any other size is
                        // skipped.
                        if (width == 640 && height == 640)
                        {
                            bannerData = new AdmanBannerData(
                                item.GetField(AdmanConst.KEY_SRC).str,
                                width,
                                height
                            );
                        }
                    }
                }
            }

            {
                JSONObject stats = data.GetField(AdmanConst.KEY_STATS);
                for (int i = 0; i < stats.list.Count; i++)
                {
                    JSONObject stat = stats.list[i];
                    // Every stat entry is appended as a type and URL pair, and duplicates are
                    // kept.
                    statData.Append(
                        stat.GetField(AdmanConst.KEY_TYPE).str,
                        stat.GetField(AdmanConst.KEY_URL).str);
                }
            }

            // A missing bannerId or link becomes null, and settings are always built with false
            // and null here.
            return new AdmanData(
                data.HasField("bannerId") ? data.GetField("bannerId").str : null,
                data.HasField(AdmanConst.KEY_LINK) ? data.GetField(AdmanConst.KEY_LINK).str : null,
                textData,
                soundData,
                bannerData,
                statData,
                new AdmanSettingsData(false, null)
            );
        }

        public AdmanData ParseXml(string data)
        {
            XmlDocument doc = new XmlDocument();
            // Malformed XML throws here, and the callback in Request turns that into Fail.
            doc.LoadXml(data);
            XmlAdData xmlAdData = new XmlAdData();
            // VastXml first fills the XmlAdData by walking the document's elements, then converts
            // it to AdmanData.
            VastXml.ForElementInXml(doc, xmlAdData);
            return VastXml.ParseXmlAdData(xmlAdData);
        }

        public override void Request(AdmanId admanId, UserId userId, String preview)
        {
            var stringBuilder = new System.Text.StringBuilder();
            stringBuilder.Append(Url);
            // For app id 42 this adds "42.xml" after the trailing "/web/" of Url.
            stringBuilder.Append(String.Format("{0}.xml", admanId.appId));
            if (preview != null)
            {
                // The query is added only when a preview value is given.
                stringBuilder.Append("?preview=" + preview);
            }

            UnityEngine.Debug.Log(Tag + ", " + stringBuilder);

            Loader loader = new Loader(parent);
            loader.OnSuccess += delegate(WWW www)
            {
                // The cookie is stored before parsing, so it is kept even when parsing then fails.
                SetCookie(www);

                try
                {
                    AdmanData data = ParseXml(www.text);
                    Success(data);
                }
                catch (System.Exception e)
                {
                    // Any parse exception becomes a Fail call with the Tag prefix.
                    Fail(Tag + ", request failed: " + e);
                }
            };
            loader.OnFail += delegate(string msg) { Fail(msg); };
            // Both handlers are attached before Get starts the download.
            loader.Get(stringBuilder.ToString());
        }
    }
}
