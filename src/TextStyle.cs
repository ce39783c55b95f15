/*
 * Styles a UI Text from a shared TextStylesBase and also runs in edit mode. The style is picked by
 * casting type to an index into styles. Font size and colour are then set, and Shadow and Outline
 * components are added, updated or removed to match. With isTest set, Update reapplies the style
 * every frame so edits to the base show at once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[System.Serializable]
public class CustomVariables{
    public string name;
    public float value;
};

[ExecuteInEditMode]
public class TextStyle : MonoBehaviour {
    public TextStyleType type;
    TextStylesBase styleBase;
    public bool isTest = false;
    TStyle style;
    Text text;
    Shadow shadow;
    Outline outline;

    void Awake(){
        text = GetComponent<Text>();
        styleBase = FindObjectOfType<TextStylesBase>();
        ApplyParams();
    }

    void ApplyParams(){
        // Without a TextStylesBase in the scene, the Text keeps its own settings.
        if(styleBase == null){
            return;
        }
        style = styleBase.styles[(int)type];
        text.fontSize = style.textSize;
        text.color = style.textColor;

        // SHADOW
        shadow = GetComponent<Shadow>();
        if(style.useShadow){
        // IF SHADOW

            if(shadow == null){
            // IF SHADOW NULL
                shadow = gameObject.AddComponent<Shadow>();
            }
            shadow.effectColor = style.shadowColor;
            shadow.effectDistance = style.shadowOffset;

        // IF SHADOW
        }else if(shadow != null){
            // DestroyImmediate is used rather than Destroy because Destroy is not allowed in edit
            // mode.
            DestroyImmediate(shadow);
        }

        // OUTLINE
        outline = GetComponent<Outline>();
        if(style.useOutline){
        // IF OUTLINE

            if(outline == null){
            // IF OUTLINE NULL
                outline = gameObject.AddComponent<Outline>();
            }
            outline.effectColor = style.outlineColor;
            outline.effectDistance = style.outlineOffset;

        // IF OUTLINE
        }else if(outline != null){
            DestroyImmediate(outline);
        }
        
    }

	void Update () {
        if(isTest){
            ApplyParams();
        }
    }
}
