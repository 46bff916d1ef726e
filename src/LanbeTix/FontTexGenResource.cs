/*
 * Builds an image font's character table from a line-based slice list of comma-separated fields:
 * character, page, x, y, width and height. Textures must be added before parsing, because the UVs
 * are divided by the page texture's size. Glyphs get zero offsets and advance by their own width.
 * isReady needs both a page 0 texture and a finished parse.
 */
using System;
using UnityEngine;
using System.IO;


namespace LanbeTix {
/**
 * @class  FontTexGenResource
 */
public class FontTexGenResource : ImageFontResource {

    public FontTexGenResource() : base() {
        this.isLoadedSlice = false;
    }

    bool isLoadedSlice { get; set; }

    public override bool isReady {
        get {
            // Needs at least one texture added, otherwise GetTexture(0) throws.
            if (null == base.GetTexture(0).texture) {
                return false;
            }
            if (!this.isLoadedSlice) {
                return false;
            }
            return true;
        }
    }
    ///////////

    /**
     * @brief  分割データ「.info」を読み込んで設定する
     * 
     * */
    public override void ReadSliceData(string sliceData) {
        // リストをクリア.
        base.mCharaList.Clear();

        // 1行ずつ読み込み開始
        using (var sr = new StringReader(sliceData)) {
            // Reads until the end of the text, and every line must carry at least six fields.
            while (sr.Peek() > -1) {
                // 1行読み込む
                string str = sr.ReadLine();
                // "," で分割
                string[] data = str.Split(',');

                // 使うデータが決まっているので、その内容を取得
                char chr    = char.Parse(data[0]);
                // char.Parse needs exactly one character in the first field, so an empty line
                // throws here.
                int page    = int.Parse(data[1]);
                float pox_x = float.Parse(data[2]);
                float pos_y = float.Parse(data[3]);
                float width = float.Parse(data[4]);
                float height = float.Parse(data[5]);

                var tex = base.GetTexture(page);

                // Unityの座標系にあわせたUV座標の作成する
                float u0   =         pox_x / tex.texture.width;
                // Example: x=32, width=16 on a 128-wide page gives u0=0.25 and u1=0.375; V is
                // flipped in the same way as U is scaled.
                float u1   = (pox_x + width) / tex.texture.width;
                // V座標は上下逆さにしてる
                float v0   =         1.0f - (pos_y / tex.texture.height);
                float v1   = 1.0f - ((pos_y + height) / tex.texture.height);

                float ofsX = 0f;
                float ofsY = 0f;
                // Glyphs are laid out edge to edge, with no spacing beyond their width.
                float xAdvance = width;


                // A repeated character keeps its first entry and later lines for it are ignored.
                if (!mCharaList.ContainsKey(chr)) {
                    // 管理リストに追加
                    var res = new ImageFontCharacter(chr, page,
                                                      u0,   v0,   u1,   v1,
                                                      ofsX, ofsY, xAdvance,
                                                      width, height);
                    mCharaList.Add(chr, res);
                }
            }
        }

        // Set only after every line parsed, so a throwing line leaves the resource not ready.
        this.isLoadedSlice = true;
    }

    protected override void DoDispose() {
    }
}


/**
 * End of File. 
 */
}
