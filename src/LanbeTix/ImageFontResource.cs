/*
 * Base class for image fonts: it holds glyphs keyed by character and one texture plus material per
 * page, with pages numbered in the order AddTexture is called. Subclasses parse their own slice
 * format in ReadSliceData, which needs the textures already added because UVs use the page size.
 * Writers read glyphs through Get and materials through GetTexture while drawing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace LanbeTix {

    /**
     * @class  ImageFontResource
     * @brief イメージフォント用のリソース　素材元となる画像と、切り出し情報を管理してる
     */
    public abstract class ImageFontResource : IDisposable {

        protected Dictionary<char, ImageFontCharacter> mCharaList;
        protected List<ImageFontTexture> mTextureList;

        public abstract bool isReady {get;}

        public ImageFontResource() {
            mCharaList = new Dictionary<char, ImageFontCharacter>(256);
            mTextureList = new List<ImageFontTexture>(8);
        }

        public ImageFontCharacter Get(char chr) {
            // The dictionary indexer throws for a character the font lacks.
            return mCharaList[chr];
        }

        public ImageFontTexture GetTexture(int page) {
            // page must lie within the added textures, otherwise the list indexer throws.
            return mTextureList[page];
        }

        /// <summary>
        /// 例外発生可に注意
        /// </summary>
        /// <param name="sliceData"></param>
        public abstract void ReadSliceData(string sliceData);

        public void AddTexture(Texture2D tex) {
            AddTexture(tex, "XeLib/SpriteShader");
        }
        public void AddTexture(Texture2D tex, string shaderName) {
            var mat = new Material(Shader.Find(shaderName));
            var texure = new ImageFontTexture(tex, mat);

            // The new entry's page number is its position in the list, for example 0 for the first
            // texture added.
            mTextureList.Add(texure);
        }

        public void Dispose() {
            mCharaList.Clear();
            for (int i = 0; i < mTextureList.Count; ++i) {
                ImageFontTexture tex = mTextureList[i];
                // Destroys each page's material, then clears the lists and lets the subclass
                // release its own data.
                tex.Dispose();
            }
            mTextureList.Clear();
            DoDispose();
        }

        protected abstract void DoDispose();
    }
}
