/*
 * Shows a GUITexture scaled to the base aspect and aligned to the top. It stretches the height
 * once in Awake and moves the object down by half of its new height.
 */
using UnityEngine;

namespace LanbeTix.Gfx {

/**
 * @class  GUIAspectTexture
 * @brief  上詰めでスケーリングを行う
 */
public class GUIAspectTexture : MonoBehaviour {

    public Texture texture;

    void Awake() {
        guiTexture.texture = this.texture;

        Transform t = this.transform;
        Vector3 scale = t.localScale;
        Vector3 position = t.localPosition;

        scale.y *= SystemManager.BaseAspect;
        // Example: y=1, scale.y=0.2 and BaseAspect 1.5 give scale.y=0.3 and y=0.85, so the top
        // edge stays at 1.0.
        position.y -= scale.y * 0.5f;

        t.localScale = scale;
        t.localPosition = position;
    }
}

/**
 * End of File.
 */
}
