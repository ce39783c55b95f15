/*
 * Reads a VAST ad document into AdmanData. A recursive walk collects each element whose name
 * matches a TagName value, grouped by tag in document order. The parser then picks the first media
 * file, the duration, a 640 by 640 companion banner with its click link, and the tracking
 * addresses for clicks, impressions and playback events.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace Adman
{
    // The VAST elements named by TagName, in document order.
    public class XmlAdData
    {
        Dictionary<TagName, List<XmlNode>> nodes = new Dictionary<TagName, List<XmlNode>>();

        public void Add(TagName tag, XmlNode node)
        {
            if (!nodes.ContainsKey(tag))
                nodes[tag] = new List<XmlNode>();
            nodes[tag].Add(node);
        }

        public List<XmlNode> Get(TagName tag)
        {
            return nodes.ContainsKey(tag) ? nodes[tag] : new List<XmlNode>();
        }
    }

    public static class VastXml
    {
        public static void ForElementInXml(XmlNode node, XmlAdData data)
        {
            foreach (XmlNode child in node.ChildNodes)
            {
                TagName tag;
                // Only exact enum names match; other elements are not collected, but their
                // children are still searched.
                if (child.NodeType == XmlNodeType.Element && Enum.TryParse(child.LocalName, out tag))
                    data.Add(tag, child);
                // Recurses into every child, so matches at any depth are collected.
                ForElementInXml(child, data);
            }
        }

        // Null when the document holds no ad with audio.
        public static AdmanData ParseXmlAdData(XmlAdData data)
        {
            XmlNode media = null;
            // The first MediaFiles block that has a MediaFile child wins; without one there is no
            // ad.
            foreach (XmlNode files in data.Get(TagName.MediaFiles))
                if (media == null)
                    media = files["MediaFile"];
            if (media == null)
                return null;

            int duration = 0;
            // Each Duration overwrites the one before, so the last counts. 00:00:30 gives 30 and
            // 00:01:05.5 gives 65, with the fraction dropped. A malformed value throws.
            foreach (XmlNode d in data.Get(TagName.Duration))
                duration = (int) TimeSpan.Parse(Text(d), CultureInfo.InvariantCulture).TotalSeconds;

            AdmanBannerData banner = null;
            string link = null;
            foreach (XmlNode res in data.Get(TagName.StaticResource))
            {
                // The banner's size is read from the companion element that contains the resource.
                XmlNode companion = res.ParentNode;
                // Only the exact attribute text 640 matches, and only the first such companion is
                // used.
                if (banner == null && Attr(companion, "width") == "640" && Attr(companion, "height") == "640")
                {
                    banner = new AdmanBannerData(Text(res), 640, 640);
                    // The link stays null when the companion has no click-through.
                    link = Text(companion["CompanionClickThrough"]);
                }
            }

            AdmanStatData stat = new AdmanStatData();
            foreach (XmlNode creative in data.Get(TagName.Creative))
            {
                // A creative's click-through is used only when no companion gave a link; the first
                // non-null one wins.
                if (link == null)
                    link = Text(creative.SelectSingleNode(".//ClickThrough"));
                // Click-tracking addresses from every creative are appended.
                foreach (XmlNode n in creative.SelectNodes(".//ClickTracking"))
                    stat.Append(AdmanStat.Click, Text(n));
            }
            foreach (XmlNode n in data.Get(TagName.Impression))
                stat.Append(AdmanStat.Impression, Text(n));
            foreach (XmlNode events in data.Get(TagName.TrackingEvents))
                foreach (XmlNode n in events.SelectNodes("Tracking"))
                    stat.Append(Attr(n, "event"), Text(n));

            return new AdmanData(null, link, null, new AdmanSoundData(Text(media), duration), banner, stat,
                new AdmanSettingsData(false, null));
        }

        static string Text(XmlNode node)
        {
            // Null-safe; the text is trimmed.
            return node == null ? null : node.InnerText.Trim();
        }

        static string Attr(XmlNode node, string name)
        {
            XmlAttribute a = node.Attributes[name];
            return a == null ? null : a.Value;
        }
    }
}
