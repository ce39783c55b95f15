/*
 * Plays an audio ad with an optional banner image inside a Unity MonoBehaviour, driven by a state
 * machine. Prepare resets everything and asks the ad sources in list order. A failed or empty
 * answer moves on to the next source, and after the last one the state becomes MissingAd. A
 * successful answer starts two downloads at once: the audio clip through a coroutine and the
 * banner image through a Loader. mediaLoaded and imageLoaded record how each download ended, so
 * whichever finishes last raises Prepared or MissingAd; Play, Pause, Resume, Rewind and Stop then
 * drive the AudioSource, and the state field changes only through ChangeState.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace Adman {
  public sealed class Adman : AdmanBanner {
    /// <summary>
    /// INIT_STATE, LOADED and ERROR are the three values of mediaLoaded and imageLoaded: not
    /// finished yet, finished with a result, and finished with nothing usable.
    /// </summary>
    static readonly int INIT_STATE = 0;

    private static readonly int LOADED = 1;
    private static readonly int ERROR = 2;

    static readonly String Tag = "Adman";
    static readonly String Version = "1.3";

    /// <summary>
    /// Ad sources asked in list order on each Prepare; the index i in ConnectSources and Request is
    /// a position in this list.
    /// </summary>
    List<AdmanSource> sources;
    /// <summary>
    /// Preview value passed to every source request; it is null unless SetPreview got a non-zero
    /// number.
    /// </summary>
    String preview;

    /// <summary>
    /// Reset puts back a default statistics sender, and a successful answer carrying its own stat
    /// settings replaces it.
    /// </summary>
    AdmanStat stat;
    AdmanId admanId;
    AdmanState state;
    UserId userId;
    int mediaLoaded = INIT_STATE;
    int imageLoaded = INIT_STATE;
    
    bool autoPlay;

    public Adman(MonoBehaviour parent, AdmanId id) : base(parent) {
      Debug.Log("Version:" + Version);

      sources = new List<AdmanSource>();
      // This order is the fallback order: the second source is asked only when the first fails or
      // answers without data.
      sources.Add(new DalrarelSource(parent));
      sources.Add(new MailruSource(parent));
      preview = null;
      admanId = id;
      scale = 0.0f;
      userId = UserIdResolver.resolve();

      state = AdmanState.Initial;
      stat = new AdmanStat(parent);
      // Handlers are attached once here, so every later Prepare reuses them instead of adding
      // more.
      ConnectEvents();

      for (int i = 0; i < sources.Count; ++i) {
        ConnectSources(i);
      }
    }

    /// <summary>
    /// Makes a value fit inside a single-quoted JavaScript string. Backslashes are doubled first,
    /// because doubling them last would also double the backslashes the other replacements add; for
    /// example it's becomes it\'s, not it\\'s.
    /// </summary>
    static string EscapeJs(string value) {
      return value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\n", "\\n").Replace("\r", "\\r");
    }

    void ConnectEvents() {
      // A finished clip shows the paused image and reports PlaybackCompleted, a state from which
      // Play or Rewind can start it again.
      OnCompletion += delegate() {
        TogglePlaybackImage(AdmanState.Paused);
        ChangeState(AdmanState.PlaybackCompleted);
      };
      // The ad becomes ReadyForPlayback, and with autoPlay set Play starts at once, because
      // ReadyForPlayback is one of the states Play accepts.
      OnPrepared += delegate() {
        Debug.Log(Tag + ", player prepared");
        ChangeState(AdmanState.ReadyForPlayback);
        if (autoPlay) {
          Play();
        }
      };
      OnClick += delegate() {
        if (data.urlToNavigateOnClick == null) {
          return;
        }

        // In a web player the URL goes through ExternalEval as window.open into a new tab, escaped
        // so a quote in the URL cannot end the string literal; elsewhere Application.OpenURL opens
        // it.
        if (Application.isWebPlayer) {
          Application.ExternalEval("window.open('" + EscapeJs(data.urlToNavigateOnClick) + "','_blank')");
        } else {
          Application.OpenURL(data.urlToNavigateOnClick);
        }

        SendStatEvent(AdmanStat.Click);
        if (null != data && null != data.urlToNavigateOnClick) {
          TouchBanner(data.urlToNavigateOnClick);
        }
      };
      StatEventReached += delegate(string val) {
        stat.Send(val);
      };
      StateChanged += delegate(AdmanState st) {
        // PlaybackAction works as a toggle on the stored state: Playing pauses, Paused resumes,
        // and any other state tries Play, which does nothing outside ReadyForPlayback or
        // PlaybackCompleted.
        if (st == AdmanState.PlaybackAction) {
          if (state == AdmanState.Playing) {
            Pause();
          } else if (state == AdmanState.Paused) {
            Resume();
          } else {
            Play();
          }
          return;
        } else if (st == AdmanState.MissingAd) {
          Debug.Log("Missing ad data. Nothing to show.");
        } else if (st == AdmanState.Rewind) {
          Rewind();
        }
      };
    }

    /// <summary>
    /// Attaches the success and failure handlers of source i. The lambdas capture i, so each
    /// handler knows its source and asks source i + 1 next; with two sources, a failure of source 1
    /// ends in MissingAd.
    /// </summary>
    void ConnectSources(int i) {
      if (i >= sources.Count) {
        return;
      }
      
      sources[i].OnSuccess += delegate(AdmanData data) {
        // A source that answers without data is handled the same way as a failure.
        if (null == data) {
          Debug.Log(Tag + ", data is null");
          if (i + 1 >= sources.Count) {
            ChangeState(AdmanState.MissingAd);
          } else {
            Request(i + 1);
          }
          return;
        }

        Debug.Log(Tag + ", Resources request completed: " + data.ToString());
        this.data = data;
        if (null != data.stat) {
          stat = new AdmanStat(parent, data.stat);
        }
        // StartCoroutine runs PrepareAudio only up to its first yield, so imageLoaded below is set
        // before the audio result is checked.
        PreparePlayer();

        if (null != data.banner && null != data.banner.src) {
          Debug.Log(String.Format("{0}, Load banner image: {1}", Tag, data.banner.src));
          Loader loader = new Loader(parent);

          loader.OnSuccess += delegate(WWW el) {
            Debug.Log(Tag + "Load banner image success");
            image = el.texture;
            imageLoaded = LOADED;
            // Prepared fires from whichever download finishes last, loaded or failed: here when the
            // audio has already loaded, otherwise from PrepareAudio once the clip exists.
            if (mediaLoaded == LOADED) {
              Prepared();
            }
            // If the audio has already failed, the ad is missing whatever happened to the image.
            if (mediaLoaded == ERROR) {
              ChangeState(AdmanState.MissingAd);
            }
          };
          loader.OnFail += delegate(string msg) {
            // A failed banner does not block the ad: with loaded audio, Prepared still fires and
            // the ad plays without an image.
            imageLoaded = ERROR;
            Debug.Log(String.Format("{0}, {1}", Tag, msg));
            if (mediaLoaded == LOADED) {
              Prepared();
            }
            if (mediaLoaded == ERROR) {
              ChangeState(AdmanState.MissingAd);
            }
          };
          loader.Get(data.banner.src);
        } else {
          // An ad without a banner has no image to wait for.
          imageLoaded = ERROR;
        }
      };
      sources[i].OnFail += delegate(string msg) {
        Debug.Log(String.Format("{0}, request fail handler {1}", Tag, msg));
        if (i + 1 >= sources.Count) {
          ChangeState(AdmanState.MissingAd);
        } else {
          Request(i + 1);
        }
      };
    }

    void PreparePlayer() {
      Debug.Log(Tag + ", prepare player");
      BuildPlayer();
      parent.StartCoroutine(PrepareAudio());
    }

    IEnumerator PrepareAudio() {
      Debug.Log("Start downloading source: " + data.sound.src);
      WWW netAudio = new WWW(data.sound.src);
      yield return netAudio;

      if (netAudio.isDone) {
        Dictionary<string, string> headers = netAudio.responseHeaders;
        // A response whose CONTENT-TYPE header contains xml is taken as no audio at all, and the
        // ad goes straight to MissingAd.
        bool xmlContent = headers.ContainsKey("CONTENT-TYPE") && headers["CONTENT-TYPE"].IndexOf("xml") > -1;
        if (xmlContent) {
          ChangeState(AdmanState.MissingAd);
          yield break;
        }
      }

      yield return netAudio;

      // Volume is set to 0.22 on each load, replacing any earlier SetVolume value; IsEnabled and
      // Play need it above zero.
      source.volume = 0.22f;
      // The decoder is chosen from the URL: any .ogg in it means Ogg Vorbis, otherwise MPEG.
      int dotPos = data.sound.src.IndexOf(".ogg");
      try {
        bool threeD = Application.isMobilePlatform;
        if (dotPos > -1) {
          source.clip = netAudio.GetAudioClip(false, threeD, AudioType.OGGVORBIS);
        } else {
          source.clip = netAudio.GetAudioClip(false, threeD, AudioType.MPEG);
        }
      } catch (Exception) {
        mediaLoaded = ERROR;
        Debug.Log("Failed to open format on this platform");
      }

      yield return source;
      if (source.clip != null) {
        mediaLoaded = LOADED;
        // The image counts as finished whether it loaded or failed; while it is still loading, its
        // own handler calls Prepared later.
        if (imageLoaded == LOADED || imageLoaded == ERROR) {
          Prepared();
        }
      } else {
        // An .mp3 URL that gave no clip is tried once more as .ogg: a.mp3 becomes a.ogg and
        // PreparePlayer runs again. The second URL contains .ogg, so dotPos is not -1 and no
        // further retry happens.
        if (dotPos == -1 && data.sound.src.IndexOf(".mp3") > -1) {
          data.sound.src = data.sound.src.Replace(".mp3", ".ogg");
          PreparePlayer();
        } else {
          // No clip: the ad is missing, here or when the banner attempt ends.
          mediaLoaded = ERROR;
          if (imageLoaded == LOADED || imageLoaded == ERROR) {
            ChangeState(AdmanState.MissingAd);
          }
        }
      }
    }

    public void SetUserId(String userId) {
      // Changes the id object resolved in the constructor; the new value goes out with the next
      // source request.
      this.userId.userId = userId;
    }

    public void ReParent(MonoBehaviour obj) {
    }

    public String GetVersion() {
      return Version;
    }

    public bool IsEnabled() {
      if (null == source) {
        return false;
      }

      return source.volume > 0.0f;
    }

    public void SetPreview(int preview) {
      // Zero clears the preview; any other number is sent as its decimal text, for example 42
      // becomes "42".
      if (preview == 0) {
        this.preview = null;
      } else {
        this.preview = "" + preview;
      }
    }

    public bool IsAutoPlay() {
      return autoPlay;
    }

    public void SetAutoPlay(bool state) {
      autoPlay = state;
    }

    public float GetVolume() {
      if (null == source) {
        return 0.0f;
      }

      return source.volume;
    }

    public void SetVolume(float volume) {
      if (null != source) {
        source.volume = volume;
      }
    }

    public AdmanData getData() {
      return data;
    }

    public bool CanPrepare() {
      // True in exactly the states where Prepare does not throw.
      return !CheckState(new AdmanState[] { AdmanState.FetchingInfo, AdmanState.Playing, AdmanState.Paused });
    }

    public bool CanPlay() {
      return CheckState(new AdmanState[] { AdmanState.ReadyForPlayback, AdmanState.PlaybackCompleted, AdmanState.Playing, AdmanState.Paused });
    }

    public bool CanShowBanner() {
      return (null != image);
    }

    public AdmanState GetState() {
      return state;
    }

    public void Prepare() {
      Prepare(admanId);
    }

    private void Prepare(AdmanId admanId) {
      if (CheckState(new AdmanState[] { AdmanState.FetchingInfo, AdmanState.Playing, AdmanState.Paused })) {
        throw new Exception("Invalid state for prepare");
      }

      // Reset clears the previous ad's clip, data, load flags, statistics and banner before the new
      // request starts, so nothing left over from the old ad is shown.
      Reset();
      ChangeState(AdmanState.FetchingInfo);
      Request(0);
    }

    private void Request(int i) {
      // Indices past the end are ignored; for that case the source handlers set MissingAd
      // themselves.
      if (i >= sources.Count) {
        return;
      }
      sources[i].Request(this.admanId, userId, preview);
    }

    public void Play() {
      if (null == source) {
        return;
      }

      // Paused playback continues from its position, ReadyForPlayback and PlaybackCompleted
      // restart from time 0, and any other state is ignored.
      if (CheckState(AdmanState.Paused)) {
        Resume();
      } else if (CheckState(new AdmanState[] { AdmanState.ReadyForPlayback, AdmanState.PlaybackCompleted })) {
        if (!IsEnabled()) {
          // A zero volume counts as disabled and puts the ad into Error instead of playing.
          ChangeState(AdmanState.Error);
        } else {
          source.time = 0;
          Debug.Log(Tag + ", Playback now started");
          ChangeState(AdmanState.PlaybackStarted);
          ChangeState(AdmanState.Playing);
          TogglePlaybackImage(AdmanState.Playing);
          source.Play();
          StartPlayProgressUpdater();
        }
      }
    }

    public void Pause() {
      if (null != source) {
        source.Pause();
        ChangeState(AdmanState.Paused);
        TogglePlaybackImage(AdmanState.Paused);
      }
    }

    public void Resume() {
      if (null != source) {
        ChangeState(AdmanState.PlaybackResumed);
        ChangeState(AdmanState.Playing);
        source.UnPause();
        TogglePlaybackImage(AdmanState.Playing);
        StartPlayProgressUpdater();
      }
    }

    public void Rewind() {
      if (CheckState(new AdmanState[] { AdmanState.Playing, AdmanState.Paused, AdmanState.PlaybackCompleted })) {
        if (null != source) {
          source.time = 0;
          positionValue = 0;
          TogglePlaybackImage(AdmanState.Playing);
          source.Play();
          // Restarting from Playing keeps the state. From Paused or PlaybackCompleted the ad
          // passes through Rewind to Playing and restarts the progress updater. Because
          // ChangeState stores Rewind before notifying, a Rewind call from the StateChanged
          // handler at that moment fails the state check and does nothing.
          if (!CheckState(AdmanState.Playing)) {
            ChangeState(AdmanState.Rewind);
            ChangeState(AdmanState.Playing);
            StartPlayProgressUpdater();
          }
        }
      }
    }

    public void Stop() {
      // Stop acts only while Playing or Paused and ends in PlaybackStopped, which neither Play nor
      // Rewind accepts.
      if (CheckState(new AdmanState[] { AdmanState.Playing, AdmanState.Paused })) {
        if (null != source) {
          if (source.isPlaying) {
            source.Stop();
          }
          TogglePlaybackImage(AdmanState.Paused);
          ChangeState(AdmanState.PlaybackStopped);
        }
      }
    }

    void ChangeState(AdmanState state) {
      // The field is updated before ChangeAdmanState, so anything it notifies already sees the new
      // state through GetState or CheckState.
      this.state = state;
      ChangeAdmanState(state);
    }

    public bool CheckState(AdmanState state) {
      return this.state.Equals(state);
    }

    public bool CheckState(AdmanState[] state) {
      // Linear search; an empty array matches nothing.
      for (int i = 0; i < state.Length; ++i) {
        if (this.state.Equals(state[i])) {
          return true;
        }
      }

      return false;
    }

    public void Reset() {
      // Afterwards CanShowBanner is false, getData returns null and the load flags are back to
      // INIT_STATE.
      Debug.Log(String.Format("{0}, reset", Tag));
      if (null != source) {
        Debug.Log(Tag + ", audio released");
        if (source.isPlaying) {
          source.Stop();
        }
        source.clip = null;
      }

      data = null;
      stat = new AdmanStat(parent);
      mediaLoaded = INIT_STATE;
      imageLoaded = INIT_STATE;
      positionValue = 0;

      image = null;
      Debug.Log("Clean banner image");

      ChangeState(AdmanState.Initial);
    }

    /**
     * Show banner if available
     */
    public void Show() {
      if (null == data) {
        return;
      }
      // Nothing is shown before an ad has loaded, or when the ad has neither banner nor sound.
      if (null == data.banner && null == data.sound) {
        return;
      }

      // Defaults to position 0, 0, layer 0 and the UI sorting layer.
      Show(0, 0, 0, "UI");
    }

    public void Show(int x, int y, int layer, string sortingLayer) {
      ShowBanner(x, y, layer, sortingLayer);
    }
  }
}
