/*
 * Button handlers that open a web page chosen by the app's company name. Start turns
 * Application.companyName into a lowercase, space-free key in companyName, and both handlers
 * switch on that key. They therefore depend on Start having run first. OpenPolicy prefers the
 * address from GBNHZinit.GetPrivacyPolicyUrl and falls back to its per-brand table only when that
 * address is too short. OpenGameURL opens either this app's store listing or the brand's developer
 * page, depending on the serialized isMoreGames flag.
 */
using UnityEngine;

public class BtnUrl : MonoBehaviour {
    /// <summary>
    /// Set per button in the Inspector. False sends OpenGameURL to this game's own listing, and
    /// true sends it to the brand's developer page.
    /// </summary>
    [SerializeField]
    private bool isMoreGames = false;
    /// <summary>
    /// Null until Start runs. A switch on a null string matches no case label, so an early call
    /// falls through to the default branch.
    /// </summary>
    string companyName;
    public void Start()
    {
        // Lowercases, trims, then strips inner spaces, so a name such as " Dra Vario " becomes
        // "dravario". Every case label below must be written in this same lowercase, space-free
        // form or it will never match.
        companyName = Application.companyName.ToLower().Trim().Replace(" ", string.Empty);
    }
	/// <summary>
	/// Opens the privacy policy page. The address from GBNHZinit wins when usable, and the
	/// hard-coded table is only a fallback.
	/// </summary>
	public void OpenPolicy () {

        string url = GBNHZinit.GetPrivacyPolicyUrl();

        // Any address shorter than 10 characters, an empty one included, counts as missing and is
        // looked up by brand instead. A length of 10 or more is opened unchanged, whatever the
        // brand. An unlisted brand keeps the short value, and that value is still opened.
        if (url.Length < 10)
            switch (companyName)
            {
                // Some brands use http and others https. Each URL is opened exactly as written.
                case "dravario":
                    url = "http://studio01.example/privacy-policy";
                    break;
                case "dorsatix":
                    url = "https://studio02.example/privacy-policy";
                    break;
                case "sydavel":
                    url = "http://studio03.example/privacy-policy";
                    break;
                case "fenvivo":
                    url = "https://studio04.example/privacy-policy";
                    break;
                case "zendevex":
                    url = "https://studio05.example/privacy-policy";
                    break;
                case "valdatix":
                    url = "https://studio06.example/privacy-policy";
                    break;
                case "briberio":
                    url = "https://studio07.example/privacy-policy";
                    break;
                case "galravo":
                    url = "http://studio08.example/privacy-policy";
                    break;
                case "quasato":
                    url = "https://studio09.example/privacy-policy";
                    break;
                case "talnedex":
                    url = "http://studio10.example/privacy-policy";
                    break;
                case "evvenor":
                    url = "https://studio11.example/privacy-policy";
                    break;
                case "lanridor":
                    url = "http://studio12.example/privacy-policy";
                    break;
                case "calrolor":
                    url = "https://studio13.example/privacy-policy";
                    break;
                case "dralevan":
                    url = "https://studio14.example/privacy-policy";
                    break;
                case "melvevan":
                    url = "https://studio15.example/privacy-policy";
                    break;
                case "melleto":
                    url = "https://studio16.example/privacy-policy";
                    break;
                case "talnelor":
                    url = "http://studio17.example/privacy-policy";
                    break;
                case "galnonor":
                    url = "https://studio18.example/privacy-policy";
                    break;
                case "lannovex":
                    url = "https://studio19.example/privacy-policy";
                    break;
                case "fensazo":
                    url = "http://studio20.example/privacy-policy";
                    break;
                case "branonex":
                    url = "https://studio21.example/privacy-policy";
                    break;
                case "zenvidex":
                    url = "http://studio22.example/privacy-policy";
                    break;
                case "torsavia":
                    url = "https://studio23.example/privacy-policy";
                    break;
                case "norrotec":
                    url = "https://studio24.example/privacy-policy";
                    break;
                case "dalbevex":
                    url = "http://studio25.example/privacy-policy";
                    break;
                case "valreza":
                    url = "https://studio26.example/privacy-policy";
                    break;
                case "calmevex":
                    url = "https://studio27.example/privacy-policy";
                    break;
                case "obbeza":
                    url = "http://studio28.example/privacy-policy";
                    break;
                case "ixsaro":
                    url = "https://studio29.example/privacy-policy";
                    break;
                case "torrovik":
                    url = "https://studio30.example/privacy-policy";
                    break;
                case "branotor":
                    url = "https://studio31.example/privacy-policy";
                    break;
                default:
                    break;
            }
        

        // Runs for every path, including an unlisted brand that kept the short value from
        // GBNHZinit.
        Application.OpenURL(url);
	}


    /// <summary>
    /// Opens either the current app's store listing or the brand's developer page. Both are keyed
    /// by the normalized company name.
    /// </summary>
    public void OpenGameURL()
    {
        // Stays empty only on the more-games path when the brand matches no case.
        string address = string.Empty;

        if(!isMoreGames)
        {
            //open target game
            switch (companyName)
            {
                // Only this brand links to the Amazon app store, with the package id appended as
                // the p parameter.
                case "valnonix":
                    address = "http://www.amazon.com/gp/mas/dl/android?p=" + Application.bundleIdentifier;
                    break;
                default:
                    address = "market://details?id=" + Application.bundleIdentifier;
                    break;
            }            
        }
        else
        {
            // This brand list differs from OpenPolicy's: it adds valnonix and omits melvevan. An
            // unlisted brand leaves address as string.Empty, which is still passed to OpenURL.
            switch (companyName)
            {
                // These are Play Store developer pages. Most use the developer?id= query, where a
                // + stands for a space in the developer name.
                case "dravario":
                    address = "https://play.google.com/store/apps/developer?id=Studio+01";
                    break;
                case "valnonix":
                    // The Amazon search URL filters by brand text and a fixed node value, with the
                    // brand's space encoded as %20.
                    address = "http://www.amazon.com/s/ref=bl_sr_mobile-apps?_encoding=UTF8&field-brandtextbin=Studio%2032&node=2350149011";
                    break;
                case "dorsatix":
                    address = "https://play.google.com/store/apps/developer?id=Studio+02";
                    break;
                case "sydavel":
                    address = "https://play.google.com/store/apps/developer?id=Studio+03";
                    break;
                case "fenvivo":
                    address = "https://play.google.com/store/apps/developer?id=Studio+04";
                    break;
                case "zendevex":
                    address = "https://play.google.com/store/apps/developer?id=Studio+05";
                    break;
                case "valdatix":
                    address = "https://play.google.com/store/apps/developer?id=Studio+06";
                    break;
                case "briberio":
                    address = "https://play.google.com/store/apps/developer?id=Studio+07";
                    break;
                case "galravo":
                    address = "https://play.google.com/store/apps/developer?id=Studio+08";
                    break;
                case "quasato":
                    address = "https://play.google.com/store/apps/developer?id=Studio+09";
                    break;
                case "talnedex":
                    address = "https://play.google.com/store/apps/developer?id=Studio+10";
                    break;
                case "evvenor":
                    address = "https://play.google.com/store/apps/developer?id=Studio+11";
                    break;
                case "lanridor":
                    address = "https://play.google.com/store/apps/developer?id=Studio+12";
                    break;
                case "calrolor":
                    address = "https://play.google.com/store/apps/developer?id=Studio+13";
                    break;
                case "dralevan":
                    address = "https://play.google.com/store/apps/developer?id=Studio+14";
                    break;
                case "melleto":
                    address = "https://play.google.com/store/apps/developer?id=Studio+16";
                    break;
                case "talnelor":
                    address = "https://play.google.com/store/apps/developer?id=Studio+17";
                    break;
                case "galnonor":
                    address = "https://play.google.com/store/apps/developer?id=Studio+18";
                    break;
                case "lannovex":
                    address = "https://play.google.com/store/apps/developer?id=Studio+19";
                    break;
                case "fensazo":
                    address = "https://play.google.com/store/apps/developer?id=Studio+20";
                    break;
                case "branonex":
                    address = "https://play.google.com/store/apps/developer?id=Studio+21";
                    break;
                case "zenvidex":
                    address = "https://play.google.com/store/apps/developer?id=Studio+22";
                    break;
                case "torsavia":
                    // Uses the dev?id= path with an id instead of the developer?id= name form used
                    // by its neighbours.
                    address = "https://play.google.com/store/apps/dev?id=DEVELOPER_ID_23";
                    break;
                case "norrotec":
                    address = "https://play.google.com/store/apps/developer?id=Studio+24";
                    break;
                case "dalbevex":
                    address = "https://play.google.com/store/apps/developer?id=Studio+25";
                    break;
                case "valreza":
                    address = "https://play.google.com/store/apps/developer?id=Studio+26";
                    break;
                case "calmevex":
                    address = "https://play.google.com/store/apps/developer?id=Studio+27";
                    break;
                case "obbeza":
                    address = "https://play.google.com/store/apps/developer?id=Studio+28";
                    break;
                case "ixsaro":
                    address = "https://play.google.com/store/apps/developer?id=Studio+29";
                    break;
                case "torrovik":
                    address = "https://play.google.com/store/apps/developer?id=Studio+30";
                    break;
                case "branotor":
                    // Same dev?id= form as the torsavia entry.
                    address = "https://play.google.com/store/apps/dev?id=DEVELOPER_ID_31";
                    break;
                default:
                    break;
            }

        }
        // Whatever address was picked, including an empty one, is handed straight to
        // Application.OpenURL.
        Application.OpenURL(address);

    }
}
