/*
 * Holds seven upgrade levels and converts them to and from an int with four bits per field, a
 * seven-character string, and an int array. The array order is also the index order used by the
 * indexer. Adding an int raises every field and caps it at 10.
 */
using System;
using UnityEngine;

[Serializable]
public struct Stats
{
    public int health;
    public int regeneration;
    public int endurance;
    public int weapon;
    public int armor;
    public int crit;
    public int bleed;

    public static implicit operator Stats(int coded)
    {
        return new Stats
        {
            health =        (coded % 16),
            regeneration =  (coded % 256 >> 4),
            endurance =     (coded % 4096 >> 8),
            weapon =        (coded % 65536 >> 12),
            armor =         (coded % 1048576 >> 16),
            crit =          (coded % 16777216 >> 20),
            bleed =         (coded % 268435456 >> 24)
        };
    }

    public static implicit operator Stats(string cloudString)
    {
        // Each field is the code of the character at that position minus 48; a string shorter than
        // seven characters throws IndexOutOfRangeException.
        return new Stats
        {
            health = cloudString[0] - 48,
            regeneration = cloudString[1] - 48,
            endurance = cloudString[2] - 48,
            weapon = cloudString[3] - 48,
            armor = cloudString[4] - 48,
            crit = cloudString[5] - 48,
            bleed = cloudString[6] - 48
        };
    }

    public static implicit operator int[] (Stats original)
    {
        return new int[]
        {
            original.health, original.regeneration, original.endurance, original.weapon, original.armor, original.crit, original.bleed
        };
    }

    public int this[int key]
    {
        get
        {
            // A new array is built on each read, and a key outside 0 to 6 throws
            // IndexOutOfRangeException.
            return ((int[]) this)[key];          
        }
        set
        {
            // Keys outside 0 to 6 match no case and are ignored without error.
            switch (key)
            {
                case 0:
                    health = value;
                    break;
                case 1:
                    regeneration = value;
                    break;
                case 2:
                    endurance = value;
                    break;
                case 3:
                    weapon = value;
                    break;
                case 4:
                    armor = value;
                    break;
                case 5:
                    crit = value;
                    break;
                case 6:
                    bleed = value;
                    break;
            }
        }
    }

    public static Stats operator + (Stats original, int increment)
    {
        return new Stats
        {
            health = Mathf.Min(10, original.health + increment),
            regeneration = Mathf.Min(10, original.regeneration + increment),
            endurance = Mathf.Min(10, original.endurance + increment),
            weapon = Mathf.Min(10, original.weapon + increment),
            armor = Mathf.Min(10, original.armor + increment),
            crit = Mathf.Min(10, original.crit + increment),
            bleed = Mathf.Min(10, original.bleed + increment)
        };
    }

    /// <summary>
    /// This is the inverse of the int decoding; it round-trips only while every field is between 0
    /// and 15, which the cap at 10 in operator + allows.
    /// </summary>
    public static explicit operator int(Stats original)
    {
        return
              (original.bleed << 24) |
              (original.crit << 20) |
              (original.armor << 16) |
              (original.weapon << 12) |
              (original.endurance << 8) |
              (original.regeneration << 4) |
              (original.health);
    }
}
