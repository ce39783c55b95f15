/*
 * A serializable pair of a name and an integer value.
 */
using UnityEngine;

[System.Serializable]
public class MoneySetup
{
    public string name;
    public int value;
}
