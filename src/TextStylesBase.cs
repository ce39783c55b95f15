/*
 * A scene holder for text styles. TextStyle indexes styles by casting its TextStyleType, so the
 * array must follow enum order. The type field inside each TStyle plays no part in that lookup.
 */
using UnityEngine;

public enum TextStyleType{
    TOP_SHOP_TEXT,
    BODY_SHOP_TEXT,
    SHOP_NUMBERS,
    SHOP_INSCRIPTIONS,
    COUNTDOWN_NUMBER,
    SHOP_BLOOD_THIRD_TURN,
    SHOP_BLOOD_FORTH_TURN
};

[System.Serializable]
public class TStyle{
    public TextStyleType type;
    public Color textColor;
    public int textSize;

    public bool useShadow = true;
    public Color shadowColor = Color.grey;
    public Vector2 shadowOffset;

    public bool useOutline = true;
    public Color outlineColor = Color.grey;
    public Vector2 outlineOffset;
}

public class TextStylesBase : MonoBehaviour {
    public TStyle[] styles;
}
