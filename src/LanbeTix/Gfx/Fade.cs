using UnityEngine;

namespace LanbeTix.Gfx {
/**
 * @class Fade
 * @brief フェード
 */
public class Fade : MonoBehaviour {
    [SerializeField] public  int renderQueue;

    public Color startColor  { get; private set; }
    public Color targetColor { get; private set; }

    /**
     * @prop  meshRenderer
     * @brief アタッチされているメッシュレンダラー
     * @note
     *  UIレイヤ上で表示するための機構として利用する。
     */
    MeshRenderer meshRenderer { get; set; }

    /**
     * @prop  material
     * @brief フェードのマテリアル
     */
    Material material { get; set; }

    /**
     * @prop  elapsedTimer
     * @brief 経過時間計測タイマー
     */
    ElapsedTimer elapsedTimer { get; set; }

    /**
     * @prop  isExecuting
     * @brief フェードの動作確認フラグ。
     */
    public bool isExecuting { get; private set; }

    /**
     * @prop  fadeTime
     * @brief フェードに要する時間。単位は[秒]
     */
    float fadeTime { get; set; }

    ///////////

    /**
     * @brief ロード
     */
    void Awake() {
        // 必要な参照をかき集める
        this.meshRenderer = gameObject.GetComponent<MeshRenderer>();

        // マテリアルのインスタンスを作る
        this.material = this.meshRenderer.material;

        // レンダーキューを設定
        this.material.renderQueue = this.renderQueue;

        // インスタンス
        this.elapsedTimer = new ElapsedTimer();

        // 透明度などをリセット
        Reset(new Color(0f, 0f, 0f, 1f));
    }

    /**
     * @brief 更新
     */
    void Update() {
        // フェード再生中なら、フェードの内容に基づきフェード演出処理を行う
        if (isExecuting) {
            // Rate 0 shows startColor and rate 1 shows targetColor.
            var rate = elapsedTimer.ElapsedRate(fadeTime);

            rate = Mathf.Clamp01(rate); // [補足] 0% ～ 100%の間に制限

            this.material.SetColor("_Color",
                           Color.Lerp(startColor, targetColor, rate));

            // もしフェード時間になったらフェード処理終了
            if (1.0f <= rate) {
                // The renderer is hidden only at zero alpha, so an opaque fade keeps covering the
                // screen.
                this.isExecuting = false;

                // 透明度が0ならフェードに利用した画像を描画しないようにする
                if (0f >= this.material.color.a) {
                    this.meshRenderer.enabled = false;
                }
            }
        }
    }

    /**
     * @brief フェード開始
     * @param startColor フェードの開始色
     * @param targetColor フェードの目的色
     * @param t フェード時間
     */
    public void Begin(Color startColor, Color targetColor, float t) {
        // フェード処理開始
        this.isExecuting = true;

        // フェードの開始色、目的色、そしてフェード時間を保持
        this.startColor = startColor;
        this.targetColor = targetColor;
        this.fadeTime = t;

        // Set again in case renderQueue changed after Awake.
        this.material.renderQueue = this.renderQueue;
        // フェードを可能にする。
        this.meshRenderer.enabled = true;

        // フェード用の時間を測定するために、時間を計測を開始。
        this.elapsedTimer.Begin();

        // Rescaled on every Begin so the quad follows the current screen aspect.
        SetupScale();
    }

    /**
     * @brief フェード開始
     * @param targetColor フェードの目的色
     * @param t フェード時間（単位：秒）
     */
    public void Begin(Color targetColor, float t) {
        // Starts from the colour currently shown, so an interrupted fade continues without a jump.
        this.Begin(this.material.color, targetColor, t);
    }

    /**
     * @brief リセット
     * @param resetColor 初期化，リセットを行う色.
     */
    public void Reset(Color resetColor) {
        // フェード処理は行ってないので、falseに。
        this.isExecuting = false;

        // レンダラーから使用するマテリアルとフェードカラーの初期化
        this.material.SetColor("_Color", resetColor);

        // フェード処理用の色の初期化
        this.startColor  = resetColor;
        // Both ends equal resetColor, so a stray Update would not change the colour.
        this.targetColor = resetColor;

        // フェードに利用した画像を描画しない
        this.meshRenderer.enabled = false;
    }

    /**
     * @brief 
     *  拡大・縮小に利用するスケール値を作成
     */
    void SetupScale() {
        // 作成用パラメータ
        float virtualX = SystemManager.ScreenAspect + 0.1f;

        // 画面を覆うようにスケールを設定
        transform.localScale = new Vector3(virtualX, 1f, 1.1f);
        
    }
}

/**
 * End of File.
 */
}
