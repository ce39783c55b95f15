/*
 * Serializable appearance data for one fighter skin: name, price, face and body-part ids, colour
 * sets and keep-original flags. Next to it sit shared enums and the ad-request types. IAdmanSource
 * pairs a Request method with OnSuccess and OnFail events, whose handler types are the delegates
 * declared beside it.
 */
using UnityEngine;

[System.Serializable]
public class AFSkinData
{
	public string name;
	public int    price;
	public string skinFace;
	public int    headId;
	public int    torsoId;
	public int    upperArmId;
	public int    handId;
	public int    hipId;
	public int    legId;
	public int    lowerLegId;
	public int    footId;
	
	public Color  skinColor;

	public Color  shortsColor;
	public Color  shortsColor2;
	public Color  shortsColor3;
	
	public Color  bandageColor;

	public Color  leftBootColor;
	public Color  leftBootColor2;
	public Color  rightBootColor;
	public Color  rightBootColor2;

	public Color  hairColor;
	public Color  hairColorTone;
	
	/// <summary>
	/// The initializer gives 9 to instances created in code. Unity serialization replaces it with
	/// the stored value.
	/// </summary>
	public int    numberOfParts = 9;
	
	/// <summary>
	/// Flags exist only for the skin, shorts and bandage colour groups, not for the boot or hair
	/// colours.
	/// </summary>
	public bool   skinColorAsOriginal;
	public bool   shortsColorAsOriginal;
	
	public bool   bandageColorAsOriginal;
}

namespace Adman
{
	public enum AdmanState
	{
		Initial,
		FetchingInfo,
		FirstQuartile,
		Midpoint,
		SecondQuartile,
		ThirdQuartile,
		ReadyForPlayback,
		MissingAd,
		PlaybackAction,
		Playing,
		Rewind,
		Paused,
		Impression,
		PlaybackStarted,
		PlaybackResumed,
		PlaybackStopped,
		PlaybackCompleted,
		Error
	}

	public delegate void BannerEmptyDelegate ();
	
	public delegate void BannerStringDelegate (string val);
	
	public delegate void ChangeProgressDelegate (float position, float length);

	/// <summary>
	/// Request takes ad and user ids plus a preview string. OnSuccess handlers receive an AdmanData
	/// and OnFail handlers receive a message string.
	/// </summary>
	public interface IAdmanSource
	{
		event OnSuccessDelegate OnSuccess;
		event OnErrorDelegate   OnFail;
		void Request (AdmanId id, UserId userId, string preview);
		
	}
	public delegate void OnErrorDelegate (string msg);
	
	public delegate void OnSuccessDelegate (AdmanData data);
	
	public delegate void StateChangedDelegate (AdmanState state);

	public enum TagName
	{
		CompanionAds,
		Duration,
		Impression,
		Creative,
		TrackingEvents,
		StaticResource,
		MediaFiles,
		Extensions
	}
}


public enum Languages 
{
	EN, RU, AL, AR, CN, DE, DK, ES,
	FL, FR, ID, IL, IN, IT, JP, KR, 
	MY, NL, PH, PL, PT, RO, SE, TH, TR, UA, VN
}
