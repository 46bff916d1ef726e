using System;
using UnityEngine;
using xecs = LanbeTix.ConvertSystem;

using LanbeTix;

/// <summary>
/// Empty subclass that puts the LanbeTix component under its short global name.
/// </summary>
public class FontManager : LanbeTix.FontManager {

}


namespace LanbeTix {
/**
 * @class FontInfo
 */
[System.Serializable]
public class FontInfo {
    public Font font;
    public int size;
}

/**
 * @class FontManager
 */
public class FontManager : MonoBehaviour {

    [SerializeField] private FontInfo[] fontTable;

    /// <summary>
    /// Throws if index is outside fontTable.
    /// </summary>
    public FontInfo GetFontInfo(int index) {
        return this.fontTable[index];
    }
}


/**
 * End of File.
 */
}
