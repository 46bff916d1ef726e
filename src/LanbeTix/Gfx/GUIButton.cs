/*
 * Touch button on a GUITexture that swaps between up and down textures and calls parameterless
 * onDown and onUp actions. Update calls the current state delegate. StateIdle waits for the first
 * touch to begin on the button, and StateDown returns to idle when that touch moves off or ends.
 * Start sets the first state and the up texture.
 */
using UnityEngine;

namespace LanbeTix.Gfx {

/**
 * @class  GUIButton
 */
[RequireComponent(typeof(GUITexture))]
public class GUIButton : MonoBehaviour {

    /**
     * @brief ボタンアップ時の描画テクスチャ
     */
    public Texture textureUp;

    /**
     * @brief ボタンダウン時に描画するテクスチャ
     */
    public Texture textureDown;

    /**
     * @brief ボタンダウン時に呼び出すメソッドデリゲート
     */
    public System.Action onDown { get; set; }

    /**
     * @brief ボタンアップ時に呼び出すメソッドデリゲート
     */
    public System.Action onUp { get; set; }

    /**
     * @prop
     * @brief 状態を遷移処理
     */
    System.Action state { get; set; }

    /**
     * @brief 初期化
     */
    void Start() {
        // 見た目の状態をアップ状態に変更
        this.guiTexture.texture = this.textureUp;

        // 状態の初期化
        this.state = this.StateIdle;
    }

    /**
     * @brief 更新
     */
    void Update() {
        // state is first set in Start, which Unity runs before the first Update.
        this.state();
    }
	
    /**
     * @brief アイドル状態の更新
     */
    void StateIdle() {
        // タッチ数が0ならタッチしていないので抜ける
        if (0 >= InputManager.Instance.TouchCount) {
            return;
        }

        // Only the first touch is checked; other fingers are ignored.
        TouchInfo info = InputManager.Instance.GetTouchInfo(0);

        // タッチされていたらどこをタッチしたか確認
        if (info.IsBegan) {
            // タッチ位置がボタンならテクスチャにダウン時の画像を設定して
            // ダウン状態へ変更
            if (guiTexture.HitTest(info.nativePosition)) {
                // onDown fires before the texture changes, on the frame the touch begins on the
                // button.
                if (null != this.onDown) {
                    this.onDown();
                }
                this.guiTexture.texture = this.textureDown;
                this.state = this.StateDown;
            }
        }
    }

    /**
     * @brief 操作用ボタンが押し下げられた状態の更新.
     */
    void StateDown() {
        // タッチされているかの確認
        if (0 >= InputManager.Instance.TouchCount) {
            // With no touches, the button stays down until a touch reports Moved or Ended.
            return;
        }
        // どこをタッチしているかの確認
        TouchInfo info = InputManager.Instance.GetTouchInfo(0);
        if (info.IsMoved) {
            // タッチ位置がボタンから外れたらアップ状態へ変更
            if (guiTexture.HitTest(info.nativePosition)) {
            } else {
                // Dragging off the button ends the press and fires onUp, the same as a release.
                StateUp();
            }
        } else if (info.IsEnded) {
            StateUp();
        }
    }
	
    /**
     * @brief ボタンから手を離した時の挙動
     */
    void StateUp() {
        if (null != this.onUp) {
            this.onUp();
        }
        // Always goes back to the up texture, since this button has no disabled look.
        this.guiTexture.texture = this.textureUp;
        this.state = this.StateIdle;
    }
}


/**
 * End of File.
 */
}
