/*
 * Keeps image font writers by name in one singleton registry. Clear and Dispose also dispose each
 * registered writer's font resource, while Remove only drops the entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanbeTix {


/**
 * @class  ImageFontManager
 */
public class ImageFontManager : Singleton<ImageFontManager>, IDisposable {
    Dictionary<string, ImageFontWriter> mWriterList;

    public ImageFontManager() : base() {
        mWriterList = new Dictionary<string, ImageFontWriter>(8);
    }

    ///////////

    public void Dispose() {
        Clear();
        // After this, every other method throws, because the dictionary is gone.
        mWriterList = null;
    }

    public void AddWriter(ImageFontWriter writer) {
        // Dictionary.Add throws if another writer already uses this name.
        mWriterList.Add(writer.name, writer);
    }

    public bool Remove(string name) {
        if (!mWriterList.ContainsKey(name)) {
            return false;
        }
        // Dropping the entry leaves the writer's resource undisposed.
        return mWriterList.Remove(name);
    }

    public void Clear() {
        foreach (var writer in mWriterList.Values) {
            // Expects each registered writer to have a resource set; a null resource would throw
            // here.
            writer.resource.Dispose();
        }
        mWriterList.Clear();
    }


    
    ///////////
}


/**
 * End of File. 
 */

}
