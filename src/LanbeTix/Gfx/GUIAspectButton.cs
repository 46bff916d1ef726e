/*
 * Touch button that switches between up and down textures and calls onDown and onUp with itself,
 * so callers can tell buttons apart through userParam. Awake stretches the height by the screen
 * aspect. Update calls the current state delegate: StateIdle waits for the first touch to begin on
 * the button, and StateDown waits for that touch to move off or end. Touch can be switched off,
 * and then the button shows its down texture and ignores new presses.
 */
using UnityEngine;
using System;

namespace LanbeTix.Gfx {
/**
 * @class  GUIAspectButton
 * @note
 *  このボタンは上詰めをします。
 */
[RequireComponent(typeof(GUITexture))]
public class GUIAspectButton : MonoBehaviour {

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
    public System.Action<GUIAspectButton> onDown { get; set; }

    /**
     * @brief ボタンアップ時に呼び出すメソッドデリゲート
     */
    public System.Action<GUIAspectButton> onUp { get; set; }

    /**
     * @prop
     * @brief 状態を遷移処理
     */
    System.Action state { get; set; }

    /**
     * @prop
     * @brief 操作できるフラグ
     */
    bool enableTouch { get; set; }

    /**
     * @prop
     * @brief ユーザー用ボタンに識別用パラメータ
     */
    public int userParam { get; set; }

    /**
     * @brief 初期化
     */
    void Awake() {
        // Runs before any EnableTouch call from outside, so the button starts enabled with a zero
        // parameter.
        this.enableTouch = true;
        this.userParam = 0;

        Vector3 scale = transform.localScale;
        // Scales only the height, which keeps the button's proportions when the screen aspect
        // changes.
        scale.y *= SystemManager.ScreenAspect;
        transform.localScale = scale;

        // 見た目の状態をアップ状態に変更
        guiTexture.texture = this.textureUp;

        // 状態の初期化
        state = StateIdle;
    }

    void Start() {
	}

    /**
     * @brief 更新
     */
    void Update() {
        // state must be set before the first Update; Awake does this.
        this.state();
    }
	
    /**
     * @brief アイドル状態の更新
     */
    void StateIdle() {
        // A disabled button never enters the down state, but a press already in progress still
        // finishes in StateDown.
        if (!this.enableTouch) {
            return;
        }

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
            if (this.guiTexture.HitTest(info.nativePosition)) {
                // onDown fires before the texture changes, so a handler may call EnableTouch and
                // StateUp later picks the texture from that flag.
                if (null != onDown) {
                    onDown(this);
                }
                guiTexture.texture = this.textureDown;
                state = StateDown;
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
            if (this.guiTexture.HitTest(info.nativePosition)) {
            } else {
                // Dragging off the button ends the press and still fires onUp, the same as
                // releasing on it.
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
        // Fires for both a release and a drag off, so handlers cannot tell the two apart.
        if (null != onUp) {
            onUp(this);
        }
        if (this.enableTouch) {
            guiTexture.texture = this.textureUp;
        } else {
            guiTexture.texture = this.textureDown;
        }
        state = StateIdle;
    }

    /**
     * @brief タッチの可否を切り替える
     * @param flag trueで有効にする
     */
    public void EnableTouch(bool flag) {
        // Skips the texture change when the flag is unchanged, so repeated calls do not reset a
        // pressed button's texture.
        if (flag == this.enableTouch) {
            return;
        }
        this.enableTouch = flag;
        if (flag) {
            this.guiTexture.texture = this.textureUp;
        } else {
            this.guiTexture.texture = this.textureDown;
        }
    }
}

/**
 * End of File.
 */
}
