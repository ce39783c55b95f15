/*
 * Plain data types for an ad request and its answer: app and user identities, the parsed ad with
 * its sound, banner and tracking addresses, and a per-device user id kept in player preferences.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Adman
{
    public class AdmanId
    {
        public int appId;

        public AdmanId(int appId)
        {
            this.appId = appId;
        }
    }

    public class UserId
    {
        public string userId;

        public UserId(string userId)
        {
            this.userId = userId;
        }
    }

    public static class UserIdResolver
    {
        private static readonly string Key = "AdmanUserId";

        public static UserId resolve()
        {
            // An empty default means that no id has been stored yet.
            string id = PlayerPrefs.GetString(Key, "");
            if (id == "")
            {
                // A new random GUID is saved at once, so later calls on this device return the
                // same id.
                id = Guid.NewGuid().ToString();
                PlayerPrefs.SetString(Key, id);
                PlayerPrefs.Save();
            }
            return new UserId(id);
        }
    }

    public class AdmanData
    {
        public string bannerId;
        public string urlToNavigateOnClick;
        public string text;
        public AdmanSoundData sound;
        public AdmanBannerData banner;
        /// <summary>
        /// Tracking addresses; the banner sends no statistics when this is null.
        /// </summary>
        public AdmanStatData stat;
        public AdmanSettingsData settings;

        public AdmanData(string bannerId, string urlToNavigateOnClick, string text, AdmanSoundData sound,
            AdmanBannerData banner, AdmanStatData stat, AdmanSettingsData settings)
        {
            this.bannerId = bannerId;
            this.urlToNavigateOnClick = urlToNavigateOnClick;
            this.text = text;
            this.sound = sound;
            this.banner = banner;
            this.stat = stat;
            this.settings = settings;
        }

        /// <summary>
        /// A missing sound or banner is written as empty, because String.Format writes null
        /// arguments as empty text.
        /// </summary>
        public override string ToString()
        {
            return String.Format("bannerId={0}, text={1}, sound={2}, banner={3}, link={4}", bannerId, text,
                sound == null ? null : sound.src, banner == null ? null : banner.src, urlToNavigateOnClick);
        }
    }

    public class AdmanSoundData
    {
        public string src;
        /// <summary>
        /// Length in whole seconds.
        /// </summary>
        public int duration;

        public AdmanSoundData(string src, int duration)
        {
            this.src = src;
            this.duration = duration;
        }
    }

    public class AdmanBannerData
    {
        public string src;
        public int width;
        public int height;

        public AdmanBannerData(string src, int width, int height)
        {
            this.src = src;
            this.width = width;
            this.height = height;
        }
    }

    // Tracking addresses by event type.
    public class AdmanStatData
    {
        /// <summary>
        /// Maps each event type to its addresses in the order they were added; one type may have
        /// several.
        /// </summary>
        Dictionary<string, List<string>> urls = new Dictionary<string, List<string>>();

        public void Append(string type, string url)
        {
            // Duplicate addresses are appended, not merged.
            if (!urls.ContainsKey(type))
                urls[type] = new List<string>();
            urls[type].Add(url);
        }

        public List<string> Get(string type)
        {
            // An unknown type gets a new empty list rather than null, so callers can loop without
            // a check; adding to that list stores nothing.
            return urls.ContainsKey(type) ? urls[type] : new List<string>();
        }
    }

    public class AdmanSettingsData
    {
        public AdmanSettingsData(bool enabled, string value)
        {
        }
    }
}
