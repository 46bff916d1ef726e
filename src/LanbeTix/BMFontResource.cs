/*
 * Builds a character table for an image font from XML font descriptor text, in the layout with a
 * "chars" element holding one child per glyph. Textures must be added first, because each glyph's
 * UVs are computed from the size of its page's texture. isReady turns true only once page 0 has a
 * texture and ReadSliceData has finished. The shared mCharaList then feeds ImageFontResource.Get
 * for the writers.
 */
using System;
using UnityEngine;

/**
 * Using
 */
using System.Xml;

namespace LanbeTix {
/**
 * @class BMFontResource
 */
public class BMFontResource : ImageFontResource {

    public BMFontResource() : base() {
        this.isReadXml = false;
    }

    bool isReadXml { get; set; }

    public override bool isReady {
        get {
            // Needs at least one texture added, otherwise GetTexture(0) throws on the empty list.
            if (null == base.GetTexture(0).texture) {
                return false;
            }
            if (!this.isReadXml) {
                return false;
            }
            return true;
        }
    }
    ///////////

    /**
     * @brief  読み込んでいるXMLの解析をする
     * */    
    public override void ReadSliceData(string xml) {
        // 管理してるリストを一端クリア.
        base.mCharaList.Clear();

        // xml分解開始
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(xml);

        // chars要素を取り出す
        XmlNodeList nodes = doc.GetElementsByTagName("chars");

        // char要素を取り出す
        XmlNodeList charcters = nodes.Item(0).ChildNodes;

        // ひとつづつフォントの設定をしていく
        foreach (XmlNode node in charcters) {
            // Every child of the first "chars" element is cast to XmlElement, so non-element
            // children such as comments would throw here; a missing or non-numeric attribute makes
            // Parse throw.
            XmlElement e = (XmlElement)node;
            int id = int.Parse(e.GetAttribute("id"));
            float x = float.Parse(e.GetAttribute("x"));
            float y = float.Parse(e.GetAttribute("y"));
            float width = float.Parse(e.GetAttribute("width"));
            float height = float.Parse(e.GetAttribute("height"));
            float xoffset = float.Parse(e.GetAttribute("xoffset"));
            float yoffset = float.Parse(e.GetAttribute("yoffset"));
            float xadvance = float.Parse(e.GetAttribute("xadvance"));
            int page = int.Parse(e.GetAttribute("page"));

            var tex = base.GetTexture(page);

            // Unityの座標系にあわせたUV座標の作成する
            float u0 = x / tex.texture.width;
            // Example: x=64, width=32 on a 256-wide page gives u0=0.25 and u1=0.375.
            float u1 = (x + width) / tex.texture.width;
            // V座標は上下逆さにしてる
            float v0 =         1.0f - (y / tex.texture.height);
            // Flips V for Unity's bottom-up texture space: y=0, height=32 on a 256-high page gives
            // v0=1.0 and v1=0.875.
            float v1 = 1.0f - ((y + height) / tex.texture.height);

			// 日本語Unicodeに対応していないフォントが読み込まれることがあるので、制限する
			if (119155 <= id || char.MaxValue < id) {	// 0x01D173
				// Skips ids at or above 119155 and any id above char.MaxValue, since
				// Convert.ToChar would throw for values outside the char range.
				continue;
			}
			char chr = Convert.ToChar(id);

            // 管理リストに追加
            var res = new ImageFontCharacter(chr, page,
                                               u0, v0, u1, v1,
                                          xoffset, yoffset, xadvance,
                                            width, height);
            // Dictionary.Add throws on a repeated id, so each character may appear only once in
            // the XML.
            mCharaList.Add(chr, res);

        }

        // Set only after the whole table parsed without throwing, so a failed parse leaves isReady
        // false.
        this.isReadXml = true;
    }

    protected override void DoDispose() {
    }
}


/**
 * End of File. 
 */
}
