/*
 * Spawns the player and enemy models as children of this object, places them facing each other,
 * and attaches the battle and move components to each.
 */
using UnityEngine;

public class BattleFighters : MonoBehaviour
{
    static BattleFighters _instance = null;
    public static BattleFighters Instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = FindObjectOfType<BattleFighters>();
            }

            return _instance;
        }
    }

    public void CreatePlayerAndEnemy(AFCharacterData playerData, AFCharacterData aiData, int playerSkin, int aiSkin)
    {
        // Skin 0 selects the base model; skin n selects skins[n - 1].
        GameObject playerModel = Instantiate(playerSkin == 0 ? playerData.modelPrefab : playerData.skins[playerSkin-1], transform, false);
        GameObject aiModel = Instantiate(aiSkin == 0 ? aiData.modelPrefab : aiData.skins[aiSkin-1], transform, false);

        playerModel.transform.localPosition = Vector3.zero;
        playerModel.transform.localRotation = Quaternion.Euler(0, 180, 0);

        // The camera offset is replaced only when the player's data asks for it.
        if(playerData.isOverrideFollow)
        {
            PlayerFollow follow = Camera.main.GetComponent<PlayerFollow>();

            follow.offsetPos = playerData.camOffsetPos;
            follow.offsetRot = playerData.camRotation;
        }

        // The enemy sits along -z at the sum of both fight distances, for example 1.5 + 2.0 puts
        // it 3.5 units away, facing +z toward the player, who is turned 180 degrees.
        aiModel.transform.localPosition = Vector3.back * (playerData.fightDistance + aiData.fightDistance);
        aiModel.transform.localRotation = Quaternion.identity;

        playerModel.AddComponent<BattleP1>();
        aiModel.AddComponent<BattleAI>();

        playerModel.AddComponent<AFMoveOverride>().Init(playerData, false);
        aiModel.AddComponent<AFMoveOverride>().Init(aiData, false);
    }
}
