/*
 * Loads ad-trigger settings and feature flags from cloud spreadsheets at startup and serves them
 * through static lookups. Awake fills the static dataAds table from the inspector array adFields,
 * starts a fetch of the main book and, if enabled, of the ads book, and sets loadCount to the
 * number of pending fetches. Each fetch callback parses its sheets and calls CheckAllLoaded.
 * CheckAllLoaded counts down loadCount and, at zero, notifies the onLoad listeners with isSuccess
 * and raises CLOUD_LOADED. The ads-book callback also feeds resource, fighter, location, money and
 * AI setup sheets to their managers. GetRate, GetDelay and GetDelayBetweenLastAd read dataAds by
 * event name and return zero for unknown names.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

using System.Linq;
using System;

public class GBNHZinit : MonoBehaviour
{
    /// <summary>
    /// Per-event ad settings keyed by event name. Awake clears this table and refills it from
    /// adFields, so these entries serve only lookups made before then. rate N means GBNHZshow shows
    /// an ad on every Nth trigger, and 0 disables the event. delay is the wait in seconds before
    /// the ad, or the period of an interval timer.
    /// </summary>
    static Dictionary<string, FieldAds> dataAds = new Dictionary<string, FieldAds>()
    {
        { "interval", new FieldAds
            {
                name = "interval",
                rate = 0,
                delay = 180f
            }
        },
        { "startgame", new FieldAds
            {
                name = "startgame",
                rate = 0,
                delay = 0f
            }
        },
        { "pause", new FieldAds
            {
                name = "pause",
                rate = 3,
                delay = 0f
            }
        },
        { "lose", new FieldAds
            {
                name = "lose",
                rate = 0,
                delay = 0f
            }
        },
        { "win", new FieldAds
            {
                name = "win",
                rate = 0,
                delay = 0f
            }
        },
        { "shop", new FieldAds
            {
                name = "shop",
                rate = 0,
                delay = 0f
            }
        },
        { "reward1", new FieldAds
            {
                name = "reward1",
                rate = 1,
                delay = 0f
            }
        },
        { "upgrade", new FieldAds
            {
                name = "upgrade",
                rate = 3,
                delay = 3.5f
            }
        },
        { "buyloc", new FieldAds
            {
                name = "buyloc",
                rate = 0,
                delay = 0f
            }
        },
        { "buyitem", new FieldAds
            {
                name = "buyitem",
                rate = 0,
                delay = 0f
            }
        },
        { "reward2", new FieldAds
            {
                name = "reward2",
                rate = 0,
                delay = 0f
            }
        },
        { "reward3", new FieldAds
            {
                name = "reward3",
                rate = 0,
                delay = 0f
            }
        },
        { "entermap", new FieldAds
            {
                name = "entermap",
                rate = 0,
                delay = 0f
            }
        },
        { "levelup", new FieldAds
            {
                name = "levelup",
                rate = 0,
                delay = 0f
            }
        },
        { "missiontrigger1", new FieldAds
            {
                name = "missiontrigger1",
                rate = 0,
                delay = 0f
            }
        },
        { "missiontrigger2", new FieldAds
            {
                name = "missiontrigger2",
                rate = 0,
                delay = 0f
            }
        },
        { "missiontrigger3", new FieldAds
            {
                name = "missiontrigger3",
                rate = 0,
                delay = 0f
            }
        }
    };

    /// <summary>
    /// Feature flags taken from the mainparams row that matches this app's bundle identifier. They
    /// stay false if the fetch fails or no row matches.
    /// </summary>
    static bool hasYoutube = false;
    static bool hasCrosspromo = false;
    static bool hasCheats = false;
    static string privacyPolicyUrl = "https://";

    /// <summary>
    /// Set once the main-book callback has run, whether or not the fetch succeeded. Because it is
    /// static, later Awake calls skip the whole load.
    /// </summary>
    public static bool _isLoaded = false;
    /// <summary>
    /// Holds the result of the main-book fetch only. The ads-book fetch does not change it.
    /// </summary>
    static bool isSuccess = false;
    /// <summary>
    /// Number of fetch callbacks still awaited, either 1 or 2. CheckAllLoaded notifies listeners
    /// when it reaches zero.
    /// </summary>
    static int loadCount = 0;

    /// <summary>
    /// Local defaults for the ads table. UpdateAdsData merges cloud rows into this array, replacing
    /// rows with the same name and appending new ones.
    /// </summary>
    [SerializeField]
    private FieldAds[] adFields = new FieldAds[]{
        new FieldAds
        {
            name = "interval",
            rate = 0,
            delay = 180f
        },
        new FieldAds
        {
            name = "startgame",
            rate = 0,
            delay = 0f
        },
        new FieldAds
        {
            name = "pause",
            rate = 3,
            delay = 0f
        },
        new FieldAds
        {
            name = "lose",
            rate = 0,
            delay = 0f
        },
        new FieldAds
        {
            name = "win",
            rate = 0,
            delay = 0f
        },
        new FieldAds
        {
            name = "shop",
            rate = 0,
            delay = 0f
        },
        new FieldAds
        {
            name = "reward1",
            rate = 1,
            delay = 0f
        },
        new FieldAds
        {
            name = "upgrade",
            rate = 3,
            delay = 3.5f
        },
        new FieldAds
        {
            name = "buyloc",
            rate = 0,
            delay = 0f
        },
        new FieldAds
        {
            name = "buyitem",
            rate = 0,
            delay = 0f
        },
        new FieldAds
        {
            name = "reward2",
            rate = 0,
            delay = 0f
        },
        new FieldAds
        {
            name = "reward3",
            rate = 0,
            delay = 0f
        },
        new FieldAds
        {
            name = "entermap",
            rate = 0,
            delay = 0f
        },
        new FieldAds
        {
            name = "levelup",
            rate = 0,
            delay = 0f
        },
        new FieldAds
        {
            name = "missiontrigger1",
            rate = 0,
            delay = 0f
        },
        new FieldAds
        {
            name = "missiontrigger2",
            rate = 0,
            delay = 0f
        },
        new FieldAds
        {
            name = "missiontrigger3",
            rate = 0,
            delay = 0f
        }
    };

    /// <summary>
    /// When true, the mediation test suite opens right after the ad SDK starts in MainParamsLoaded.
    /// </summary>
    [SerializeField]
    private bool testAds = false;

    /// <summary>
    /// Publisher Id Heyzap
    /// </summary>
    [SerializeField]
    private string publisherId = "YOUR_HEYZAP_PUBLISHER_ID";

    /// <summary>
    /// Id of the main book read by MainParamsLoaded. It is static and has no setter, so only this
    /// initializer sets it.
    /// </summary>
    static string cloudId = "YOUR_CLOUD_SHEET_ID";

    /// <summary>
    /// CloudId AdsData
    /// </summary>
    [SerializeField]
    private string cloudAdsId = string.Empty;

    /// <summary>
    /// If false, or if cloudAdsId is empty, only the main book is fetched. The ads table then keeps
    /// the adFields values.
    /// </summary>
    [SerializeField]
    private bool useCloudAds = true;

    /// <summary>
    /// Instantiated by InitGlobalManager only when no object with that name is found in the scene.
    /// </summary>
    [SerializeField]
    public GameObject globalManagerPrefab = null;

    
    public static bool isLoaded
    {
        get { return _isLoaded; }
    }
    public static string CloudId
    {
        get { return cloudId; }
    }

    /// <summary>
    /// Copied from cloudAdsId on every Awake, including instances that skip the load.
    /// </summary>
    public static string CloudBalanceId
    {
        get; protected set;
    }

    static Action<bool> cbOnLoad;

    /// <summary>
    /// If loading has already finished, the callback runs at once with isSuccess. It is still
    /// subscribed, so it fires again whenever CheckAllLoaded next reaches zero. For example, a
    /// listener added after the main book arrives but before the ads book does is called twice.
    /// </summary>
    public static void AddOnLoadListener(Action<bool> callback)
    {
        if(_isLoaded)
        {
            callback.Invoke(isSuccess);
        }
        cbOnLoad += callback;
    }

    public static void RemoveOnLoadListener(Action<bool> callback)
    {
        cbOnLoad -= callback;
    }

    /// <summary>
    /// An unknown name logs an error and makes the getters return 0. GBNHZshow treats a rate of 0
    /// as a disabled event.
    /// </summary>
    private static bool CheckValid(string name)
    {
        if(!dataAds.ContainsKey(name))
        {
            Debug.Log("<color=red>В таблице рекламы НЕТ события с именем \"" + name + "\"</color>");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Merges cloud rows into both dataAds and adFields. For example, if adFields holds "pause" and
    /// data holds "pause" and "bonus", the "pause" row is replaced in place and "bonus" is
    /// appended. If a name appears twice in data, the later row wins. A null array leaves both
    /// stores unchanged.
    /// </summary>
    private void UpdateAdsData(FieldAds[] data)
    {
        List<FieldAds> list = adFields.ToList();
        if(data!=null)
        {
            foreach(FieldAds d in data)
            {
                dataAds[d.name] = d;
                int ind = list.FindIndex(x => x.name == d.name);
                if(ind>=0)
                {
                    list[ind] = d;
                }
                else
                {
                    list.Add(d);
                }
            }
            adFields = list.ToArray();
        }
    }


    private IEnumerator SendPostback()
    {
        UnityWebRequest www = UnityWebRequest.Get("http://offers.example/postback?clickid={clickid}");
        yield return www.Send();
    }

    /// <summary>
    /// Statics outlive this component, so only an Awake that runs while _isLoaded is still false
    /// rebuilds the table and starts the fetches.
    /// </summary>
    void Awake()
    {
        CloudBalanceId = cloudAdsId;
        
        if (!isLoaded)
        {
            // Clearing the table first drops the built-in static entries. Afterwards only the
            // names present in adFields are valid.
            dataAds.Clear();
            for (int i = 0; i < adFields.Length; i++)
            {
                dataAds[adFields[i].name] = adFields[i];
            }

            LANRIDORCloud.Init();

            // One callback is expected for the main book. The count rises to 2 only when the ads
            // book is fetched as well.
            loadCount = 1;

            LANRIDORCloud.FetchBook(cloudId, MainParamsLoaded);

            if(useCloudAds)
            {
                if (string.IsNullOrEmpty(cloudAdsId))
                {
                    Debug.LogError("Параметр CloudAdsId не задан в инспекторе");
                }
                else
                {
                    loadCount = 2;
                    LANRIDORCloud.FetchBook(cloudAdsId, AdsDataLoaded);
                }

            }
            
        }
    }

    /// <summary>
    /// Looks the object up by name, so the prefab is instantiated only when no object with that
    /// name exists.
    /// </summary>
    private void InitGlobalManager()
    {
        GameObject global = GameObject.Find("LANRIDORGlobalManager");
        if(global == null)
        {
            global = GameObject.Instantiate(globalManagerPrefab);
        }
    }

    /// <summary>
    /// Uninitializes the cloud and sets the static listener delegate to null. This removes
    /// listeners that other components registered, not only ones tied to this instance.
    /// </summary>
    private void OnDestroy()
    {
        LANRIDORCloud.Uninit();
        cbOnLoad = null;
    }

    /// <summary>
    /// Only the callback that brings loadCount to zero or below notifies listeners and raises
    /// CLOUD_LOADED.
    /// </summary>
    private void CheckAllLoaded()
    {
        loadCount--;
        if(loadCount<=0)
        {
            if(cbOnLoad!=null)
            {
                cbOnLoad.Invoke(isSuccess);
            }
            LANRIDOREventManager.TriggerEvent(LANRIDOREvent.CLOUD_LOADED);
        }
    }

    /// <summary>
    /// The ads sheet is read only when the fetch succeeded and the id matches cloudAdsId. If the
    /// sheet is missing, a warning is logged and the local values stay in use. The game-setup
    /// sheets below are read and passed to their managers whether or not the fetch succeeded.
    /// </summary>
    private void AdsDataLoaded(string id, bool success)
    {
        if (success && id == cloudAdsId)
        {
            if (LANRIDORCloud.HasSheet(cloudAdsId, "ads"))
            {
                FieldAds[] ads = LANRIDORCloud.ReadSheet<FieldAds>(cloudAdsId, "ads");
                UpdateAdsData(ads);
                Debug.Log("<b><color=blue>Таблица рекламы загружена</color></b>");
            }
            else
            {
                Debug.LogWarning("Лист \"ads\" не найден. Использованы локальные переметры");
            }
        }
        ResourcesManager.Instance.ParseResourceSetup(LANRIDORCloud.ReadSheet<ResourceSetup>(id, "resource_setup"));
        FightersManager.Instance.ParseStatsPriceSetup(LANRIDORCloud.ReadSheet<StatsPriceSetup>(id, "stats_price"));
        LocationsManager.Instance.ParseLocationsPriceSetup(LANRIDORCloud.ReadSheet<LocationsPriceSetup>(id, "locations_price"));
        FightersManager.Instance.ParseFightersDataSetup(LANRIDORCloud.ReadSheet<FightersDataSetup>(id, "fighters_data"));
        FightersManager.Instance.ParseSkinsSetup(LANRIDORCloud.ReadSheet<SkinsDataSetup>(id, "skins_data"));
        MainManager.Instance.ParseMoneySetup(LANRIDORCloud.ReadSheet<MoneySetup>(id, "money_setup"));
        AiSetupSelector.Instance.OverrideSetupsFromTable(LANRIDORCloud.ReadSheet<AiTableSetup>(id, "ai_setup"));

        // Counts this fetch as finished even on failure, so listeners are notified either way.
        CheckAllLoaded();
    }

    /// <summary>
    /// Finds the mainparams row whose id equals Application.bundleIdentifier and copies its flags.
    /// Each numeric flag counts as enabled when it is nonzero. The policy URL is kept only if it is
    /// longer than 4 characters; otherwise the default stays. If the fetch fails or no row matches,
    /// an error is logged and the flags keep their previous values.
    /// </summary>
    private void MainParamsLoaded(string id, bool success)
    {
        if (success)
        {
            bool found = false;
            MainParams[] main = LANRIDORCloud.ReadSheet<GBNHZinit.MainParams>(cloudId, "mainparams");
            if (main != null)
            {
                foreach(MainParams p in main)
                {
                    if (string.Compare(p.id, Application.bundleIdentifier) == 0)
                    {
                        hasYoutube = p.youtube != 0;
                        hasCrosspromo = p.crosspromo != 0;
                        if(!string.IsNullOrEmpty(p.policy) && p.policy.Length > 4)
                        {
                            privacyPolicyUrl = p.policy;
                        }
                        hasCheats = p.cheats != 0;
                        Debug.Log("<b><color=blue>Таблица кнопок Crosspromo и Youtube загружена</color></b>");
                        found = true;
                        break;
                    }
                }
            }
            if(!found)
            {
                Debug.LogError("Bundle " + Application.bundleIdentifier + " не найден в таблице");
            }

        }
        else
        {
            Debug.LogError("Не удалось загрузить данные о кнопках Crosspromo и Youtube");
        }

        // These are set even on failure, so AddOnLoadListener callers are answered with false
        // instead of waiting.
        isSuccess = success;
        _isLoaded = true;

        CheckAllLoaded();

        // The ad SDK starts after CheckAllLoaded. When this is the last pending fetch, listeners
        // are therefore notified before the SDK starts.
        if (IsAdsEnabled())
        {
            Heyzap.HeyzapAds.Start(publisherId, Heyzap.HeyzapAds.FLAG_NO_OPTIONS);
            if (testAds)
            {
                Heyzap.HeyzapAds.ShowMediationTestSuite();
            }
        }
    }

    /// <summary>
    /// Returns true in every case, so any check combined with it depends only on its other terms.
    /// </summary>
    public static bool IsAdsEnabled() {
        return true;
    }
    public static bool IsCrosspromoEnabled()
    {        
        return hasCrosspromo && IsAdsEnabled();
    }

    public static bool IsYoutubeEnabled()
    {
        return hasYoutube;
    }

    public static bool IsCheatsAvailable()
    {
        return hasCheats;
    }

    /// <summary>
    /// Returns true for any non-empty URL string, including the built-in default. GBNHZshow uses
    /// the result to show or hide the privacy button.
    /// </summary>
    public static bool IsPrivacyPolicyEnabled()
    {
        if(string.IsNullOrEmpty(privacyPolicyUrl))
        {
            Debug.LogError("privacyPolicyUrl - нет ссылки");
            return false;
        }
        return true;    
    }

    public static string GetPrivacyPolicyUrl()
    {
        return privacyPolicyUrl;
    }

    /// <summary>
    /// One row of the "ads" sheet. The built-in entries never set delayBetweenLastAd, so it is 0
    /// unless a cloud row supplies it. A value of 0 means no minimum gap after the previous ad.
    /// </summary>
    [Serializable]
    struct FieldAds
    {
        public string name;
        public int rate;
        public float delay;        
        public float delayBetweenLastAd;
    }
    /// <summary>
    /// One row of "mainparams", one per bundle identifier. youtube, crosspromo and cheats are
    /// integers, where nonzero means enabled.
    /// </summary>
    [Serializable]
    struct MainParams
    {
        public string id;
        public int youtube;
        public int crosspromo;
        public string policy;
        public int cheats;
    }

    public static int GetRate(string name)
    {
        return CheckValid(name) ? dataAds[name].rate : 0;
    }

    public static float GetDelay(string name)
    {
        return CheckValid(name) ? dataAds[name].delay : 0f;
    }

    public static float GetDelayBetweenLastAd(string name)
    {
        return CheckValid(name) ? dataAds[name].delayBetweenLastAd : 0f;
    }
}
