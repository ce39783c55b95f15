using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Links a base model (skin 0) to its skin models.
/// </summary>
public class SkinAddress : MonoBehaviour
{
	public int skinId;
	public GameObject baseModel;
	public List<SkinAddress> links = new List<SkinAddress>();

	public SkinAddress DefineSkin(int id, GameObject baseModel)
	{
		skinId = id;
		this.baseModel = baseModel;
		return this;
	}

	public GameObject FindSkin(int id)
	{
		return id == skinId ? gameObject : links.Find(l => l.skinId == id).gameObject;
	}
}
