/*
 * Five-star rating panel. RateAsButton lights the first n stars and sends the player to a
 * destination that depends on the score. Low scores open a mail draft to the brand's contact
 * address, and high scores open the store listing. One exact company name is always sent to Amazon
 * instead. GetEmail maps the normalized company name to that contact address. OnDisable switches
 * every star back off, so the panel opens fresh each time.
 */
using UnityEngine;

public class RateAs : MonoBehaviour {
	public GameObject[] starsOn;
	public GameObject[] starsOff;
	private string email = "contact@studio00.example";

	/// <summary>
	/// Always touches indices 0 to 4, so both star arrays need at least five entries.
	/// </summary>
	void OnDisable(){
		for (int i=0; i<5; i++) {
			starsOn[i].SetActive(false);
			starsOff[i].SetActive(true);
		}
	}

	void Awake(){
		email = GetEmail ();
	}

	string GetEmail(){
		// Uses the same normalization as the company-name key in BtnUrl: lowercase, trimmed and
		// without spaces.
		string address = Application.companyName.ToLower ().Trim ().Replace (" ", string.Empty);
		switch (address) {
		case "dravario":
			address = "contact@studio01.example";
			break;
		case "dorsatix":
			address = "contact@studio02.example";
			break;
		case "sydavel":
			address = "contact@studio03.example";
			break;
		case "fenvivo":
			address = "contact@studio04.example";
			break;
		case "zendevex":
			address = "contact@studio05.example";
			break;
		case "valdatix":
			address = "contact@studio06.example";
			break;
		case "briberio":
			address = "contact@studio07.example";
			break;
		case "galravo":
			address = "contact@studio08.example";
			break;
		case "talnedex":
			address = "contact@studio10.example";
			break;
		case "evvenor":
			address = "contact@studio11.example";
			break;
		case "lanridor":
			address = "contact@studio12.example";
			break;
		case "calrolor":
			address = "contact@studio13.example";
			break;
		case "dralevan":
			address = "contact@studio14.example";
			break;
		case "melvevan":
			address = "contact@studio15.example";
			break;
		case "melleto":
			address = "contact@studio16.example";
			break;
		case "talnelor":
			address = "contact@studio17.example";
			break;
		case "galnonor":
			address = "contact@studio18.example";
			break;
		case "lannovex":
			address = "contact@studio19.example";
			break;
		case "fensazo":
			address = "contact@studio20.example";
			break;
		case "branonex":
			address = "contact@studio21.example";
			break;
		case "zenvidex":
			address = "contact@studio22.example";
			break;
		case "torsavia":
			address = "contact@studio23.example";
			break;
		case "norrotec":
			address = "contact@studio24.example";
			break;
		case "dalbevex":
			address = "contact@studio25.example";
			break;
		case "valreza":
			address = "contact@studio26.example";
			break;
		case "calmevex":
			address = "contact@studio27.example";
			break;
		case "obbeza":
			address = "contact@studio28.example";
			break;
		case "ixsaro":
			address = "contact@studio29.example";
			break;
		case "torrovik":
			address = "contact@studio30.example";
			break;
		case "branotor":
			address = "contact@studio31.example";
			break;
		case "quasato":
			address = "contact@studio09.example";
			break;
		default:
			// An unknown brand yields an empty string, so the mail draft then has no recipient.
			address = string.Empty;
			break;
		}
		return address;
	}

	/// <summary>
	/// n is the chosen score from 0 to 5. For example, n = 3 turns stars 0–2 on and stars 3–4 off.
	/// </summary>
	public void RateAsButton(int n){
		for (int i=0; i<n; i++) {
			starsOn[i].SetActive (true);
			starsOff[i].SetActive (false);
		}
		
		for (int i=n; i<5; i++) {
			starsOn[i].SetActive (false);
			starsOff[i].SetActive (true);
		}
		// Checks the raw company name, not the normalized one, so only exactly "ValnoNix" reaches
		// the Amazon page, whatever n is.
		if (Application.companyName != "ValnoNix") {
			if (n < 4) {
				Application.OpenURL ("mailto:" + GetEmail () + "?subject=" + Application.productName + "&body=I rate this game at " + n.ToString ());
			} else {
				Application.OpenURL ("market://details?id=" + Application.bundleIdentifier);
			}
		} else {
			Application.OpenURL("http://www.amazon.com/gp/mas/dl/android?p=" + Application.bundleIdentifier);
		}

	}
}
