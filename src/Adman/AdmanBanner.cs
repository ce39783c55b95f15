/*
 * Plays an ad's audio on a host behaviour and reports its progress. The host's AudioSource is
 * found or added, and state changes reset the quartile count and send impression and start. A
 * per-frame coroutine turns the playback time into quartile and completion tracking addresses,
 * which are raised to listeners. A clickable banner image with a play mark is built once under the
 * host transform, and the mark shows whenever the state is not Playing. Subclasses call these
 * protected steps, and the data field must be set before any statistic is sent.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Adman
{
    // The player and banner part of Adman: audio source, progress statistics, banner image and events.
    public class AdmanBanner
    {
        /// <summary>
        /// Indexed by the quartile count: the event sent when playback passes one, two or three
        /// quarters of the clip.
        /// </summary>
        static readonly string[] Quartiles = { AdmanStat.FirstQuartile, AdmanStat.Midpoint, AdmanStat.ThirdQuartile };

        protected MonoBehaviour parent;
        protected float scale;
        protected AdmanData data;
        protected AudioSource source;
        protected Texture2D image;
        protected float positionValue;

        AdmanState lastState;
        /// <summary>
        /// Number of quartile events already sent, 0 to 3; it is reset on start, rewind or a
        /// backwards jump, so the events can be sent again.
        /// </summary>
        int quartile;
        /// <summary>
        /// Generation number of the progress coroutine. Each start increments it, so an older loop
        /// sees a mismatch, stops and never reports completion.
        /// </summary>
        int run;
        /// <summary>
        /// True until the Playing state is reached, so a banner shown before playback shows the
        /// play mark.
        /// </summary>
        bool paused = true;
        GameObject banner;
        GameObject playImage;

        public event BannerEmptyDelegate OnCompletion;
        public event BannerEmptyDelegate OnPrepared;
        public event BannerEmptyDelegate OnClick;
        public event BannerStringDelegate StatEventReached;
        public event StateChangedDelegate StateChanged;

        public AdmanBanner(MonoBehaviour parent)
        {
            this.parent = parent;
        }

        protected void BuildPlayer()
        {
            // Reuses an AudioSource already on the host and adds one only when there is none.
            if (source == null)
                source = parent.GetComponent<AudioSource>();
            if (source == null)
                source = parent.gameObject.AddComponent<AudioSource>();
        }

        protected void Prepared()
        {
            if (OnPrepared != null)
                OnPrepared();
        }

        protected void ChangeAdmanState(AdmanState state)
        {
            lastState = state;
            // A new start or a rewind plays the clip from the beginning again, so every quartile
            // must be sent again.
            if (state == AdmanState.PlaybackStarted || state == AdmanState.Rewind)
                quartile = 0;
            if (state == AdmanState.PlaybackStarted)
            {
                SendStatEvent(AdmanStat.Impression);
                SendStatEvent(AdmanStat.Start);
            }
            if (StateChanged != null)
                StateChanged(state);
        }

        // Raises StatEventReached with each tracking address of the event; an ad without
        // statistics settings has none.
        protected void SendStatEvent(string name)
        {
            // Without statistics there are no addresses to raise.
            if (data.stat == null)
                return;
            foreach (string url in data.stat.Get(name))
                if (StatEventReached != null)
                    StatEventReached(url);
        }

        // A play mark over the banner while the audio is not playing.
        protected void TogglePlaybackImage(AdmanState state)
        {
            paused = state != AdmanState.Playing;
            if (playImage != null)
                playImage.SetActive(paused);
        }

        protected void StartPlayProgressUpdater()
        {
            // Incrementing run first makes any loop that is still running end on its next frame.
            parent.StartCoroutine(PlayProgress(++run));
        }

        IEnumerator PlayProgress(int id)
        {
            float last = source.time;
            while (id == run && source.isPlaying)
            {
                // The time went backwards, so the clip restarted or was wound back, and the
                // quartiles are counted from the start again.
                if (source.time < last)
                    quartile = 0;
                last = positionValue = source.time;
                SendQuartiles();
                yield return null;
            }
            // Stopped by itself (not paused, stopped or reset): the clip reached its end.
            if (id == run && lastState == AdmanState.Playing)
            {
                // Sets the position to the full length, so any quartile not yet reached is sent
                // before Complete.
                positionValue = source.clip.length;
                SendQuartiles();
                SendStatEvent(AdmanStat.Complete);
                if (OnCompletion != null)
                    OnCompletion();
            }
        }

        void SendQuartiles()
        {
            // Sends every quartile passed since the last frame. With a 20 s clip at 10 s, 10 >= 5
            // sends firstQuartile and 10 >= 10 sends midpoint, then 10 < 15 stops the loop.
            while (quartile < 3 && positionValue >= source.clip.length * (quartile + 1) / 4)
                SendStatEvent(Quartiles[quartile++]);
        }

        protected void TouchBanner(string url)
        {
            Debug.Log("Adman, banner touched: " + url);
        }

        protected void ShowBanner(int x, int y, int layer, string sortingLayer)
        {
            // Without a loaded image nothing is shown.
            if (image == null)
                return;
            // The banner objects are created once and reused on later calls.
            if (banner == null)
            {
                banner = new GameObject("AdmanBanner");
                banner.transform.SetParent(parent.transform, false);
                banner.AddComponent<Image>();
                // A click on the banner only raises OnClick; listeners decide what to do.
                banner.AddComponent<Button>().onClick.AddListener(delegate
                {
                    if (OnClick != null)
                        OnClick();
                });
                playImage = new GameObject("AdmanPlay");
                playImage.transform.SetParent(banner.transform, false);
                playImage.AddComponent<Image>();
            }
            // Position is local to the host's transform.
            banner.transform.localPosition = new Vector3(x, y, 0);
            // A new sprite from the whole texture, pivoted at its centre, is made on each call.
            banner.GetComponent<Image>().sprite = Sprite.Create(image, new Rect(0, 0, image.width, image.height), new Vector2(0.5f, 0.5f));
            playImage.SetActive(paused);
            banner.SetActive(true);
        }
    }
}
