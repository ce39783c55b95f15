/*
 * Test screen that loads a data book and waits for another loader before hiding a loading panel.
 * Start writes a status line and asks LANRIDORCloud for the book named bookId, and OnLoad later
 * prints the rows of its characters sheet. OnEnable shows the panel and registers OnAdsLoad with
 * GBNHZinit, and OnDisable unregisters it. OnAdsLoad always hides the panel, while OnLoad hides it
 * only if that other load has already reported.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TestAds : MonoBehaviour
{
    [System.Serializable]
    public class CharInfo
    {
        /// <summary>
        /// Row type that LANRIDORCloud.ReadSheet fills from the characters sheet in OnLoad.
        /// </summary>
        public string name;
        public int age;
        public float health;
    }

    [SerializeField]
    private GameObject loadingPanel;
    [SerializeField]
    private Text charText;


    [SerializeField]
    private string bookId;

    private bool adsLoaded;
    private bool balanceLoaded;

    private void Start()
    {
        // The text is replaced here, and both callbacks append to it, so their messages appear in
        // the order they arrive.
        charText.text = "Загрузка данных..\n";
        LANRIDORCloud.FetchBook(bookId, OnLoad);
    }

    void OnEnable()
    {
        loadingPanel.SetActive(true);
        // The listener is added on each enable and removed in OnDisable, so it is registered once
        // while the object is active.
        GBNHZinit.AddOnLoadListener(OnAdsLoad);
    }

    void OnDisable()
    {
        GBNHZinit.RemoveOnLoadListener(OnAdsLoad);
    }

    private void OnAdsLoad(bool ok)
    {
        charText.text += ok ? "Загружены данные по Crosspromo и Youtube\n" : "Не загружены данные по Crosspromo и Youtube\n";
        adsLoaded = true;
        // The panel hides whether or not the load succeeded.
        loadingPanel.SetActive(false);
    }

    private void OnLoad(string id, bool succsess)
    {
        // The callback can report other books, so only the one requested by Start is handled.
        if (id == bookId)
        {
            CharInfo[] info = LANRIDORCloud.ReadSheet<CharInfo>(bookId, "characters");
            if (info != null)
            {
                // The success flag chooses the message; the rows are read from the sheet either
                // way.
                charText.text += !succsess ? "<color=red>Облако недоступно</color>\nЗагружены данные из <b>файла</b>\n" : "Облако доступно\nЗагружены данные из <b>облака</b>\n";
                for (int i = 0; i < info.Length; i++)
                {
                    charText.text += i + " - " + info[i].name + " (" + info[i].age + ") <color=red>" + info[i].health + "</color>\n";
                }
            }
            else
            {
                charText.text += !succsess ? "<color=red>Облако недоступно</color>\nДанных в файле нет\n" : "Облако доступно\nДанных нет\n";
            }
            // The panel waits for both results: if this arrives first, OnAdsLoad hides it later.
            balanceLoaded = true;
            if (adsLoaded)
            {
                loadingPanel.SetActive(false);
            }
        }
    }

    public void Restart()
    {
        loadingPanel.SetActive(true);
        // Reloads the first scene in the build list, and the panel shown here stays visible during
        // the switch.
        SceneManager.LoadScene(0);
    }

    public void Reward()
    {
        charText.text = "Reward\n";
    }
}
