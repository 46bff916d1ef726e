/*
 * Holds layout descriptions as plain data objects and rebuilds live view trees from them. Each
 * cache subclass's Create builds one view of its kind and calls the shared Copy to move the common
 * geometry, color, blend and alignment values onto it, shifting the position for screen anchoring.
 * It then sets the fields specific to that view. The absolute-layout and mask containers recurse
 * into Children with the new container as parent before attaching themselves, so a whole tree can
 * be rebuilt from its root cache with a null parent. The last two classes only carry texture UV
 * lookup data.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LanbeTix.Gfx
{
    /// <summary>
    /// Base for every cached view description; its public fields mirror the ViewBase properties
    /// that Copy transfers.
    /// </summary>
    public abstract class LayoutCacheCommon
    {
        public string ID;
        public string EXID;
        public string AnimID;
        public float Width;
        public float Height;
        public float X;
        public float Y;
        public float MoveX;
        public float MoveY;
        public float CenterX;
        public float CenterY;
        public float Rot;
        /// <summary>
        /// Scale starts at 1, so a cache whose scale was never set yields an unscaled view rather
        /// than a zero-sized one.
        /// </summary>
        public float ScaleX = 1.0f;
        public float ScaleY = 1.0f;
        public Color CurrentCol;
        public Color Col;
        public FontInfo fontInfo;
        public ViewBase.EAlignH AlignH;
        public ViewBase.EAlignV AlignV;
        public ViewBase.EBlendType BlendType;
        public string Label;

        /// <summary>
        /// Builds the concrete view for this cache, wires it under parent where the subclass does
        /// so, and returns it.
        /// </summary>
        public abstract ViewBase Create(AbsoluteLayout parent);

        /// <summary>
        /// Subclasses call this right after constructing their view and before setting their own
        /// fields, so their later writes win over anything set here.
        /// </summary>
        protected void Copy(ViewBase view)
        {
            // The string values are only written when present, so a null leaves whatever the view
            // already holds; the numeric, enum and color values are always overwritten.
            if (ID != null)
            {
                view.ID = ID;
            }

            if (EXID != null)
            {
                view.EXID = EXID;
            }

            if (AnimID != null)
            {
                view.AnimID = AnimID;
            }

            view.Width = Width;
            view.Height = Height;
            view.X = X;
            view.Y = Y;
            view.MoveX = MoveX;
            view.MoveY = MoveY;
            view.CenterX = CenterX;
            view.CenterY = CenterY;
            view.ScaleY = ScaleY;
            view.ScaleX = ScaleX;
            view.AlignH = AlignH;
            view.AlignV = AlignV;
            view.BlendType = BlendType;

            view.Rot = Rot;
            view.currentCol = CurrentCol;
            view.col = Col;
            if (Label != null)
            {
                view.Label = Label;
            }

            // The switch reads the alignment just copied onto the view, and it adjusts view.X,
            // which already holds the cached value. Left and fit keep X unchanged.
            switch (view.AlignH)
            {
                case(ViewBase.EAlignH.left):
                    break;
                case(ViewBase.EAlignH.center):
                    view.X += PostRenderManager.offset.x;
                    break;
                case (ViewBase.EAlignH.right):
                    {
                        // Keeps the same distance from the right edge. For example, with a base
                        // width of 1280 and X of 1200, offsetX is 80; with a screen width of 1920
                        // and a rendering scale of 1, X becomes 1840.
                        float offsetX = SystemManager.BaseScreenSize.x - view.X;
                        view.X = SystemManager.ScreenSize.x * PostRenderManager.renderingScale - offsetX;
                    }

                    break;
                case (ViewBase.EAlignH.fit):
                    break;
            }

            switch (view.AlignV)
            {
                case (ViewBase.EAlignV.top):
                    break;
                case (ViewBase.EAlignV.center):
                    view.Y += PostRenderManager.offset.y;
                    break;
                // Mirrors the right-alignment case on the vertical axis, preserving the distance
                // from the bottom edge.
                case (ViewBase.EAlignV.bottom):
                    {
                        float offsetY = SystemManager.BaseScreenSize.y - view.Y;
                        view.Y = SystemManager.ScreenSize.y * PostRenderManager.renderingScale - offsetY;
                    }

                    break;
                case (ViewBase.EAlignV.fit):
                    break;
            }
        }
    }

    public class AbsoluteLayoutCache : LayoutCacheCommon
    {
        public List<LayoutCacheCommon> Children = new List<LayoutCacheCommon>();
        public string ColorAtt;
        public float BaseX;
        public float BaseY;
        public bool IsApplyColor;

        /// <summary>
        /// Builds a container view and then its subtree, so the result is a fully populated layout.
        /// </summary>
        public override ViewBase Create(AbsoluteLayout parent)
        {
            AbsoluteLayout layout = new AbsoluteLayout();
            Copy(layout);
            layout.BaseX = BaseX;
            layout.BaseY = BaseY;
            layout.IsApplyColor = IsApplyColor;
            // Runs after Copy, so the string-based color is applied on top of the copied Col and
            // CurrentCol.
            if (ColorAtt != null)
            {
                layout.SetColorFromString(ColorAtt);
            }

            // Each child gets the new layout as its parent and attaches itself there, before this
            // layout is attached to its own parent.
            for (int i = 0; i < Children.Count; i++)
            {
                Children[i].Create(layout);
            }

            // A null parent is allowed here, which lets this cache act as the root of a rebuilt
            // tree.
            if (parent != null)
            {
                parent.AddView(layout);
                parent.AddXmlChildView(layout);
            }

            return layout;
        }
    }

    public class ImageViewCache : LayoutCacheCommon
    {
        public string ImageName;
        public string ColorAtt;
        public bool IsFlipX;
        public bool IsFlipY;

        /// <summary>
        /// Unlike the containers, this dereferences parent without a check, so it must be called
        /// with a non-null parent.
        /// </summary>
        public override ViewBase Create(AbsoluteLayout parent)
        {
            ImageView view = new ImageView();
            Copy(view);
            if (ImageName != null)
            {
                view.ImageName = ImageName;
            }

            if (ColorAtt != null)
            {
                view.SetColorFromString(ColorAtt);
            }

            // The flip flags are copied unconditionally, while the image name is only set when
            // present.
            view.IsFlipX = IsFlipX;
            view.IsFlipY = IsFlipY;

            parent.AddView(view);
            parent.AddXmlChildView(view);
            return view;
        }
    }

    public class ImageButtonCache : LayoutCacheCommon
    {
        public string ImageName;
        public string ColorAtt;
        public bool IsFlipX;
        public bool IsFlipY;

        /// <summary>
        /// Same steps as the image view cache but produces an ImageButton; parent must be non-null.
        /// </summary>
        public override ViewBase Create(AbsoluteLayout parent)
        {
            ImageButton view = new ImageButton();
            Copy(view);
            if (ImageName != null)
            {
                view.ImageName = ImageName;
            }

            if (ColorAtt != null)
            {
                view.SetColorFromString(ColorAtt);
            }

            view.IsFlipX = IsFlipX;
            view.IsFlipY = IsFlipY;

            parent.AddView(view);
            parent.AddXmlChildView(view);
            return view;
        }
    }

    public class TextViewCache : LayoutCacheCommon
    {
        public string ColorAtt;
        public int TextSize;
        public ViewBase.EAlignH TextAlignH;
        public ViewBase.EAlignV TextAlignV;
        public string TextId;
        public float Spacing;

        /// <summary>
        /// Text fields are assigned before InitFont so the font setup runs on a view whose size,
        /// alignment, text id and spacing are already set.
        /// </summary>
        public override ViewBase Create(AbsoluteLayout parent)
        {
            TextView view = new TextView();
            Copy(view);
            if (ColorAtt != null)
            {
                view.SetColorFromString(ColorAtt);
            }

            view.TextSize = TextSize;
            view.TextAlignH = TextAlignH;
            view.TextAlignV = TextAlignV;
            view.TextId = TextId;
            view.Spacing = Spacing;
            // Uses the fontInfo inherited from the base cache, which Copy does not transfer.
            view.InitFont(fontInfo);

            parent.AddView(view);
            parent.AddXmlChildView(view);
            return view;
        }
    }

    public class ScrollTextCache : TextViewCache
    {
        public bool IsXScroll;
        public bool WordWrap;

        /// <summary>
        /// Repeats the text view steps on a ScrollText and adds the scroll and wrap flags.
        /// </summary>
        public override ViewBase Create(AbsoluteLayout parent)
        {
            ScrollText view = new ScrollText();
            Copy(view);
            if (ColorAtt != null)
            {
                view.SetColorFromString(ColorAtt);
            }

            view.TextSize = TextSize;
            view.TextAlignH = TextAlignH;
            view.TextAlignV = TextAlignV;
            view.TextId = TextId;
            view.Spacing = Spacing;
            view.InitFont(fontInfo);
            view.IsXScroll = IsXScroll;
            view.WordWrap = WordWrap;

            // The view is returned to the caller without being added to parent, so a null parent
            // is accepted here.
            return view;
        }
    }

    public class EditTextViewCache : TextViewCache
    {
        public int TextLength;
        public int LineMax;

        /// <summary>
        /// Repeats the text view steps on an EditTextView and adds the length and line limits
        /// before attaching it to parent.
        /// </summary>
        public override ViewBase Create(AbsoluteLayout parent)
        {
            EditTextView view = new EditTextView();
            Copy(view);
            if (ColorAtt != null)
            {
                view.SetColorFromString(ColorAtt);
            }

            view.TextSize = TextSize;
            view.TextAlignH = TextAlignH;
            view.TextAlignV = TextAlignV;
            view.TextId = TextId;
            view.Spacing = Spacing;
            view.InitFont(fontInfo);
            view.TextLength = TextLength;
            view.LineMax = LineMax;

            parent.AddView(view);
            parent.AddXmlChildView(view);
            return view;
        }
    }

    public class SwfViewCache : LayoutCacheCommon
    {
        public string SwfId;
        /// <summary>
        /// These fields hide the inherited ScaleX and ScaleY, so Copy still writes the base values
        /// (default 1) and Create reads these.
        /// </summary>
        public float ScaleX;
        public float ScaleY;

        public override ViewBase Create(AbsoluteLayout parent)
        {
            SwfView view = new SwfView();
            Copy(view);
            if (SwfId != null)
            {
                view.SwfId = SwfId;
            }

            // A zero means "not set" here; the view then keeps the inherited scale written by
            // Copy, otherwise this value replaces it.
            if (ScaleX != 0.0f)
            {
                view.ScaleX = ScaleX;
            }

            if (ScaleY != 0.0f)
            {
                view.ScaleY = ScaleY;
            }

            parent.AddView(view);
            parent.AddXmlChildView(view);
            return view;
        }
    }

    public class ScrollViewCache : LayoutCacheCommon
    {
        public string VBarImageName;
        public string HBarImageName;
        public string VImageName;
        public string HImageName;

        public override ViewBase Create(AbsoluteLayout parent)
        {
            ScrollView view = new ScrollView();
            Copy(view);
            // Content size starts at zero for every rebuilt scroll view rather than coming from
            // the cache.
            view.ContentWidth = 0.0f;
            view.ContentHeight = 0.0f;
            // The bar image names are assigned without null checks, so a missing name is passed
            // through as null.
            view.ScrollBarV.BarImageName = VBarImageName;
            view.ScrollBarH.BarImageName = HBarImageName;
            view.ScrollBarV.ImageName = VImageName;
            view.ScrollBarH.ImageName = HImageName;
            parent.AddView(view);
            parent.AddXmlChildView(view);
            return view;
        }
    }

    public class MaskViewCache : LayoutCacheCommon
    {
        /// <summary>
        /// Same container behavior as AbsoluteLayoutCache but builds a MaskView, which is passed to
        /// each child as its parent.
        /// </summary>
        public List<LayoutCacheCommon> Children = new List<LayoutCacheCommon>();
        public string ColorAtt;
        public float BaseX;
        public float BaseY;
        public bool IsApplyColor;

        public override ViewBase Create(AbsoluteLayout parent)
        {
            MaskView layout = new MaskView();
            Copy(layout);
            layout.BaseX = BaseX;
            layout.BaseY = BaseY;
            layout.IsApplyColor = IsApplyColor;
            if (ColorAtt != null)
            {
                layout.SetColorFromString(ColorAtt);
            }

            for (int i = 0; i < Children.Count; i++)
            {
                Children[i].Create(layout);
            }

            if (parent != null)
            {
                parent.AddView(layout);
                parent.AddXmlChildView(layout);
            }

            return layout;
        }
    }

    public class ModelViewCache : LayoutCacheCommon
    {
        /// <summary>
        /// Only the common values from Copy are applied; parent must be non-null.
        /// </summary>
        public override ViewBase Create(AbsoluteLayout parent)
        {
            ModelView view = new ModelView();
            Copy(view);

            parent.AddView(view);
            parent.AddXmlChildView(view);
            return view;
        }
    }

    public class AutoScrollViewCache : ScrollViewCache
    {
        /// <summary>
        /// Repeats the scroll view setup on an AutoScrollView instead of calling the base Create,
        /// which would build a plain ScrollView.
        /// </summary>
        public override ViewBase Create(AbsoluteLayout parent)
        {
            AutoScrollView view = new AutoScrollView();
            Copy(view);
            view.ContentWidth = 0.0f;
            view.ContentHeight = 0.0f;
            view.ScrollBarV.BarImageName = VBarImageName;
            view.ScrollBarH.BarImageName = HBarImageName;
            view.ScrollBarV.ImageName = VImageName;
            view.ScrollBarH.ImageName = HImageName;
            parent.AddView(view);
            parent.AddXmlChildView(view);
            return view;
        }
    }

    /// <summary>
    /// One named rectangle within a texture, given as a u, v origin with a width and height.
    /// </summary>
    public class TexUVData
    {
        public string name;
        public float u;
        public float v;
        public float width;
        public float height;
    }

    /// <summary>
    /// UV entries for one texture, looked up by string key in UVDataDictionary, together with the
    /// texture's integer size and two scale factors.
    /// </summary>
    public class UVCacheData
    {
        public Dictionary<string, TexUVData> UVDataDictionary;
        public string Name;
        public int Width;
        public int Height;
        public float UScale;
        public float VScale;
    }
}
