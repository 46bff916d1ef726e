/*
 * Queues text with positions and draws it as GL quads from an image font's glyph pages.
 * ImageFontWriter holds the name, the resource and the queued strings.
 * ImageFontRenderElementWriter implements the render element calls: Begin opens a quad batch on
 * the first character's page, Render draws and then empties the queue, and End closes the batch.
 * Text must be queued again for every frame in which it should appear.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 * Using
 */
using LanbeTix.Gfx;


namespace LanbeTix {
/**
 * @class  ImageFontWriter
 */
public abstract class ImageFontWriter {

    protected List<StringInfo> mStringList;

    /// <summary>
    /// Private, so every writer must be created with a name.
    /// </summary>
    ImageFontWriter() {
        resource = null;
        mStringList = new List<StringInfo>(32);
    }

    public ImageFontWriter(string name_) : this() {
        name = name_;
    }


    public string name { get; private set; }
    public ImageFontResource resource { get; private set; }

    public void SetResource(ImageFontResource res) {
        // A resource that is not ready is ignored silently, and the previous resource stays in
        // place.
        if (!res.isReady) {
            return;
        }
        resource = res;
    }


    public void AddText(float x, float y, string text) {
        var info = new StringInfo(x,y,text);
        // The string is kept until the next Render, which clears the whole queue.
        mStringList.Add(info);
    }


    protected class StringInfo {

        public StringInfo(float x_, float y_, string text_) {
            x = x_;
            y = y_;
            text = text_;
        }

        public float x{get; set;}
        public float y { get; set; }
        public string text { get; set; }
    }
}


/**
 * @class  ImageFontRenderElementWriter
 * @brief  描画リストを使って文字を表示するクラス
 */
public class ImageFontRenderElementWriter : ImageFontWriter, LanbeTix.Gfx.IRenderElement {

	int mCurrentPage;

	public ImageFontRenderElementWriter() : this(string.Empty) { }

	public ImageFontRenderElementWriter(string writerName) : base(writerName) {}


    ///////////

    public RenderElementType renderElementType {
        get {
            // Marks this element as user-drawn for the render list.
            return RenderElementType.User;
        }
    }

    public void Begin() {
		// Needs at least one queued, non-empty string, otherwise this throws. The pass is set for
		// the first character's page when the font has that character.
		var firstChar = mStringList[0].text[0];
		// Also needs SetResource to have succeeded, since resource is read here.
		var chara = this.resource.Get(firstChar);

		if (null == chara) {
			// No page yet, so RenderString sets the pass at the first drawable character.
			mCurrentPage = -1;
		} else {
			var texture = this.resource.GetTexture(chara.page);
			var material = texture.material;
			material.SetPass(0);

			// Remembering the page lets RenderString skip SetPass while characters stay on the
			// same page.
			mCurrentPage = chara.page;
		}

        GL.Begin(GL.QUADS);
        GL.Color(Color.white);
    }

    public void End() {
        GL.End();
    }

    public bool Render() {
        // Every queued string is drawn within the batch opened by Begin.
        foreach (var info in mStringList) {
            RenderString(info);
        }
        mStringList.Clear();
		return true;
    }

    public bool IsChange(LanbeTix.Gfx.IRenderElement nextElement) {
        // Always reports a change, so this element is never merged with the next one.
        return true;
    }

    ///////////

    void RenderString(StringInfo info) {
        float x = info.x;
        float y = info.y;
        // All characters go on one line: y stays fixed and only x moves forward.
        for (int i = 0, max = info.text.Length; i < max; ++i) {
            char p = info.text[i];
            var chara = resource.Get(p);
            if (null == chara) {
                continue;
            }

            // ページが切り替わったら、今描画してるテクスチャ図面を破棄して、ページに合わせたマテリアルに変更
            if (chara.page != mCurrentPage) {
                // Closes the open quad batch before switching the material, because SetPass has to
                // be called outside GL.Begin and GL.End.
                GL.End();

                var texture = resource.GetTexture(chara.page);
                var material = texture.material;
                material.SetPass(0);
                GL.Begin(GL.QUADS);
                GL.Color(Color.white);

                mCurrentPage = chara.page;
            }

            // [補正値] 画像から文字を切り抜くサイズ・位置に対して
            // 描画するサイズ・位置を補正する。
            var x0 =    x + chara.offset.x;
            // Example: x=10, offset.x=2 and size.x=16 give a quad from 12 to 28.
            var x1 = x0 + chara.size.x;

            var y0 =    y + chara.offset.y;
            var y1 = y0 + chara.size.y;

            GL.TexCoord(chara.texcoord[0]); // 画像の座標
            GL.Vertex3(x0, y0, 0);          // 指定座標

            GL.TexCoord(chara.texcoord[1]);
            GL.Vertex3(x1, y0, 0);

            GL.TexCoord(chara.texcoord[2]);
            GL.Vertex3(x1, y1, 0);

            GL.TexCoord(chara.texcoord[3]);
            GL.Vertex3(x0, y1, 0);

			// Advances by the glyph's xAdvance; with xAdvance 18 the next glyph starts from x=28.
			x += chara.xAdvance;
        }
    }

}

/**
 * End of File. 
 */
}
