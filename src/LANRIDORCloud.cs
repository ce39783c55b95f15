using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Books (sheet name -> array of rows) read from the cloud, else from the shipped copy in Resources.
/// </summary>
public static class LANRIDORCloud
{
    /// <summary>
    /// Where the cloud's books are: ServerUrl + id + ".json". The host points it at its server.
    /// </summary>
    public static string ServerUrl = "http://localhost:8080/cloud/";

    static readonly Dictionary<string, JObject> books = new Dictionary<string, JObject>();
    static Runner runner;

    class Runner : MonoBehaviour { }

    public static void Init()
    {
        if (runner == null)
        {
            GameObject go = new GameObject("LANRIDORCloud");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<Runner>();
        }
    }

    public static void Uninit()
    {
        if (runner != null)
        {
            UnityEngine.Object.Destroy(runner.gameObject);
        }
        runner = null;
    }

    /// <summary>
    /// Calls back (id, true) when the cloud answered with a book; otherwise the shipped copy is read and (id, false).
    /// </summary>
    public static void FetchBook(string id, Action<string, bool> cb)
    {
        // A scene reload destroys GBNHZinit, which uninits; later fetches make the runner again.
        Init();
        runner.StartCoroutine(Fetch(id, cb));
    }

    static IEnumerator Fetch(string id, Action<string, bool> cb)
    {
        WWW www = new WWW(ServerUrl + id + ".json");
        yield return www;
        bool ok = string.IsNullOrEmpty(www.error) && Parse(id, www.text);
        if (!ok)
        {
            Debug.LogWarning("Cloud book \"" + id + "\" not loaded (" + (www.error ?? "unreadable") + "), the shipped copy is used");
            TextAsset shipped = Resources.Load<TextAsset>(id);
            if (shipped != null)
            {
                Parse(id, shipped.text);
            }
        }
        cb(id, ok);
    }

    static bool Parse(string id, string json)
    {
        try
        {
            books[id] = JObject.Parse(json);
            return true;
        }
        catch (JsonException)
        {
            return false;
        }
    }

    public static bool HasSheet(string id, string sheet)
    {
        JObject book;
        return books.TryGetValue(id, out book) && book[sheet] is JArray;
    }

    public static T[] ReadSheet<T>(string id, string sheet)
    {
        return HasSheet(id, sheet) ? books[id][sheet].ToObject<T[]>() : null;
    }
}
