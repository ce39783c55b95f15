/*
 * Stores percentage chances that steer an AI opponent's fighting choices. AiTableSetup is a plain
 * serializable record, and GetSetup copies its six values into an AiSetup component. AiSetup
 * carries those same values as Inspector fields limited to 0–100. AiSetupSelector is found in the
 * scene the first time Instance is read and is kept in a static field. It either uses
 * Inspector-assigned setups or has them replaced from table records, and GetRandom hands out one
 * of them.
 */
using System;
using System.Linq;

using UnityEngine;

[Serializable]
public class AiTableSetup
{
    public string name;

    public int toRepeatStance;
    public int toAttackAfterRepeatStance;
    public int toStanceResponseAfterAttack;
    public int toChangeStanceBeforeAttack;
    public int toDodgeInsteadOfBlock;
    public int toHeavyAttack;

    /// <summary>
    /// Each call creates a new scene GameObject named after name, with an AiSetup component already
    /// attached. So calling it twice gives two separate objects.
    /// </summary>
    public AiSetup GetSetup()
    {
        GameObject g = new GameObject(name, typeof(AiSetup));
        AiSetup setup = g.GetComponent<AiSetup>();
        setup.toRepeatStance = toRepeatStance;
        setup.toAttackAfterRepeatStance = toAttackAfterRepeatStance;
        setup.toStanceResponseAfterAttack = toStanceResponseAfterAttack;
        setup.toChangeStanceBeforeAttack = toChangeStanceBeforeAttack;
        setup.toDodgeInsteadOfBlock = toDodgeInsteadOfBlock;
        setup.toHeavyAttack = toHeavyAttack;
        return setup;
    }
}

public class AiSetup : MonoBehaviour
{

    [Header("Stance Response")]
    [Range(0, 100), Tooltip("Шанс встать в ту же стойку, что игрок")]
    public int toRepeatStance;

    [Range(0, 100), Tooltip("Шанс атаковать после повтора стойки игрока")]
    public int toAttackAfterRepeatStance;

    [Header("After Attack")]
    [Range(0, 100), Tooltip("Шанс перейти к ответу на стойку игрока")]
    public int toStanceResponseAfterAttack;

    [Range(0, 100), Tooltip("Шанс сменить стойку перед атакой, если не перешли к ответу на стойку игрока")]
    public int toChangeStanceBeforeAttack;

    [Header("Special Chances")]
    [Range(0, 100), Tooltip("Вероятность отскока вместо блока")]
    public int toDodgeInsteadOfBlock;

    [Range(0, 100), Tooltip("Вероятность суперудара вместо обычного")]
    public int toHeavyAttack;

}

public class AiSetupSelector : MonoBehaviour
{
    private static AiSetupSelector _instance;

    public static AiSetupSelector Instance
    {
        get
        {
            if (_instance == null)
            {
                // Searches the scene only while the cached reference is null. If no selector
                // exists, null is returned and the next read searches again.
                _instance = FindObjectOfType<AiSetupSelector>();
            }

            return _instance;
        }
    }

    public AiSetup[] setups;


    public AiSetup GetRandom()
    {
        // Orders the setups by a fresh random float key and takes the first, so every setup has an
        // equal chance. An empty array makes First throw InvalidOperationException.
        return setups.OrderBy(random => UnityEngine.Random.Range(0f, 1f)).First();


    }

    public void OverrideSetupsFromTable(AiTableSetup[] tableSetups)
    {
        // Replaces the array with one newly created AiSetup per table entry, in table order.
        setups = tableSetups.Select(x => x.GetSetup()).ToArray();
    }
}
