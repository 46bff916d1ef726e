/*
 * Data types for an image font. ImageFontCharacter holds one glyph's page, draw offset, size,
 * advance and four UV corners. ImageFontTexture pairs a page texture with the material that draws
 * it.
 */
using System;
using UnityEngine;


namespace LanbeTix {


    /**
     * @class  ImageFontCharacter
     */
    public class ImageFontCharacter {
        /// <summary>
        /// u and v are normalized texture coordinates; w and h are in the same units as the source
        /// pixel rectangle.
        /// </summary>
        public ImageFontCharacter(char chr, int page_,
                                   float u0, float v0, float u1, float v1,
                                  float ofsX, float ofsY, float xad,
                                   float w,   float h) {
            character = chr;
            page = page_;
            offset = new Vector2(ofsX, ofsY);
            size = new Vector2(w, h);
            texcoord = new Vector2[4];
            // Corners are stored in the order (u0,v0), (u1,v0), (u1,v1), (u0,v1), which matches
            // the vertex order the writer emits for each quad.
            texcoord[0].x = u0;
            texcoord[0].y = v0;
            texcoord[1].x = u1;
            texcoord[1].y = v0;
            texcoord[2].x = u1;
            texcoord[2].y = v1;
            texcoord[3].x = u0;
            texcoord[3].y = v1;
            xAdvance = xad;
        }

        public int page { get; private set; }
        public Vector2 offset { get; private set; }
        public Vector2[] texcoord { get; private set; }
        public Vector2 size { get; private set; }
        public float xAdvance { get; private set; }
        public char character { get; private set; }
    }


    /**
     * @class  ImageFontTexture
     */
    public class ImageFontTexture : IDisposable {
        public ImageFontTexture(Texture2D tex_, Material mat_) { 
            texture = tex_;
            material = mat_;
            // Binds the page texture to the material, so SetPass on it draws this page.
            material.mainTexture = tex_;
        }
        public Texture2D texture { get; private set; }
        public Material material { get; private set; }

        public void Dispose(){
            // Destroys only the material; the texture stays alive for whoever created it.
            MonoBehaviour.DestroyImmediate(material);
            material = null;
        }
        /////////
    }

}
