/*
 * Instantiates a preview model in Awake for each character marked playable or opponentable, plus
 * its skin models when the config allows skins for that role. ShowFighter hides every model and
 * then shows one model and skin, with currentFighter tracking the shown index and -1 meaning none.
 */
using UnityEngine;

public class MenuFighters : MonoBehaviour
{
	private static MenuFighters _instance;
	public static MenuFighters Instance
	{
		get
		{
			// Finds and caches the scene instance on first access.
			if (_instance == null)
				_instance = FindObjectOfType<MenuFighters>();
			
			return _instance;
		}
	}

	private GameObject[] actualModels;

	public int currentFighter
	{
		get; private set;
	}

	void Awake()
	{
		var chars = AFConfigData.config.characters;

		// Indexed like the character list, so entries for characters that are neither playable nor
		// opponentable stay null, and HideAll skips them.
		actualModels = new GameObject[chars.Count];

		currentFighter = -1;

		for (int k = 0; k < chars.Count; k++)
		{
			if (!chars [k].isPlayable && !chars [k].isOpponentable)
				continue;

			actualModels [k] = Instantiate (chars [k].modelPrefab, transform, false);

			var moveOv = actualModels[k].AddComponent <AFMoveOverride>();

			moveOv.Init (chars [ k ], true);

			var skinAddress = actualModels[k].AddComponent <SkinAddress>();

			skinAddress.DefineSkin (0, null);

			// Skin models are built only when the config flag for this character's role enables
			// skins.
			if (!(chars [k].isOpponentable && AFConfigData.config.enemyMightUseSkins ||
				chars [k].isPlayable && AFConfigData.config.playerMightUseSkins))
				continue;

			for (int j = 0; j < chars[k].skins.Count; j++)
			{
				var appliedSkin = Instantiate(chars [k].skins[j], transform, false);

				var skinMoveOv = appliedSkin.AddComponent <AFMoveOverride>();

				skinMoveOv.Init (chars [k], false);

				var appliedSkinAddress = appliedSkin.AddComponent <SkinAddress>();

				// Skin ids start at 1 because 0 is the base model, so the first skin (j = 0) gets
				// id 1.
				skinAddress.links.Add (appliedSkinAddress.DefineSkin (j+1, actualModels[k]));
			}

		}
	}

	public void HideAll()
	{
		currentFighter = -1;

		var chars = AFConfigData.config.characters;

		for (int j = 0; j < actualModels.Length; j++)
		{
			if (!actualModels [j])
				continue;
			
			actualModels[j].SetActive (false);

			if (!(chars[j].isOpponentable && AFConfigData.config.enemyMightUseSkins ||
				chars[j].isPlayable && AFConfigData.config.playerMightUseSkins))
				continue;

			// Runs skins.Count + 1 times so that id 0 (the base model) and every skin id are
			// hidden.
			for (int k = 0; k < chars[j].skins.Count+1; k++)
			{
				actualModels[j].GetComponent<SkinAddress>().FindSkin (k).SetActive (false);
			}
		}
	}

	public void ShowFighter(int index, int skinId)
	{
		HideAll ();
		currentFighter = index;
		// The index must refer to a built model, because a null entry would throw here.
		actualModels [index].GetComponent <SkinAddress>().FindSkin (skinId).SetActive (true);
	}
}
