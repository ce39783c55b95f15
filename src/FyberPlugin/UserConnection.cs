using UnityEngine;
using FyberPlugin;
#if (UNITY_ANDROID && !NETFX_CORE && !UNITY_EDITOR)
using fyber;
#endif

#if (UNITY_IOS && !UNITY_EDITOR)
#endif

#if (UNITY_WP8 || NETFX_CORE) && !UNITY_EDITOR
using InneractiveMediaManaged;
#endif

namespace FyberPlugin
{
		//the user connection type
		public enum UserConnection
		{
				wifi, three_g
		}
}
