/*
 * Keys and type names used for ad data, the two ad server hosts, and two helpers that read a
 * boolean or an integer field from a JSON object.
 */
namespace Adman
{
    public static class AdmanConst
    {
        /// <summary>
        /// Field names read from the ad JSON.
        /// </summary>
        public const string KEY_EMPTY = "empty";
        public const string KEY_ITEMS = "items";
        public const string KEY_TYPE = "type";
        public const string KEY_TEXT = "text";
        public const string KEY_SRC = "src";
        public const string KEY_DURATION = "duration";
        public const string KEY_WIDTH = "width";
        public const string KEY_HEIGHT = "height";
        public const string KEY_STATS = "stats";
        public const string KEY_URL = "url";
        public const string KEY_LINK = "link";

        /// <summary>
        /// Values of the type field, which tell text, audio and image items apart.
        /// </summary>
        public const string TYPE_TEXT = "text";
        public const string TYPE_AUDIO = "audio";
        public const string TYPE_IMAGE = "image";

        // Ad server hosts (settings): the first source asks /web/, the second /vast/.
        public static string ValleroAdDomain = "localhost:8080";
        public static string MailruAdDomain = "localhost:8080";
    }

    public static class IAdman
    {
        public static bool GetBool(JSONObject data, string key)
        {
            return data.GetField(key).b;
        }

        public static int GetJsonInt(JSONObject data, string key)
        {
            // The JSON number is truncated toward zero, so 3.9 gives 3.
            return (int) data.GetField(key).n;
        }
    }
}
