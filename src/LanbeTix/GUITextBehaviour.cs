/*
 * Drives a legacy GUIText label: it scales the label each frame from a wanted font size and sets
 * text, visibility, color and screen position. Positions are converted from pixels to the 0..1
 * viewport range that GUIText uses.
 */
using UnityEngine;

namespace LanbeTix {
/**
 * @class GUITextBehaviour
 */
[RequireComponent(typeof(GUIText))]
public class GUITextBehaviour : MonoBehaviour {
    [SerializeField] float fontSize;
    /// <summary>
    /// Glyph size the font was imported at; fontSize is scaled relative to it.
    /// </summary>
    [SerializeField] float fontImportSize = 32f;

    void Awake() {
    }

    /**
     * @brief 更新
     */
    void Update() {
        // A fontSize of zero or below leaves the scale at one.
        if (0f < this.fontSize) {
            // 比率
            float scale = this.fontSize / this.fontImportSize;
            // 画面自体が等比で拡大縮小してるので、xだけ拡大、yは等比を適応
            float sx = scale * SystemManager.AdjustScale.x;
            // Example: fontSize 16 and import size 32 give scale 0.5, so sx = 0.5 * AdjustScale.x
            // and sy = sx * ScreenAspect.
            float sy = sx * SystemManager.ScreenAspect;

            Vector3 tf = new Vector3(sx, sy, 1f);
            transform.localScale = tf;
        } else {
            transform.localScale = Vector3.one;
        }
    }

    /**
     * @brief テキストを設定する.
     * @param text 設定するテキスト
     */
    public void SetText(string text) {
        GUIText gt = guiText;
        gt.text = text;
    }

    /**
     * @brief 描画・非描画設定　trueの時、表示状態になる
     */
    public void SetDisplay(bool display) {
        guiText.enabled = display;
    }

    /**
     * @brief  色の設定
     */
    public void SetColor(Color color) {
        guiText.material.color = color;
    }

    /**
     * @brief スクリーン座標から位置を設定する
     */
    public void SetScreenPosition(Vector3 screenPosition) {
        // Example: x=480 on a 960-wide screen becomes 0.5; z passes through unchanged.
        screenPosition.x = screenPosition.x / SystemManager.ScreenSize.x;
        screenPosition.y = screenPosition.y / SystemManager.ScreenSize.y;
        transform.position = screenPosition;
    }
}


/**
 * End of File.
 */
}
