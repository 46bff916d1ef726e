/*
 * Fetches a texture by URL through the shared file request base class and keeps the downloaded
 * Texture2D in the result object. Unload destroys that texture and clears the reference, so the
 * caller does not need to destroy it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LanbeTix {
public class FileRequestTexture : FileRequestBase {

	public FileRequestTexture(string url_, FileLoadedPostProcess loadedPostProcess_, FileLoadedPostProcess failedPostProcess_, Dictionary<string, string> args_ = null, int argValue_ = 0, FileLoadInfo fi_ = null, bool loadedDispose = true)
		: base(url_, loadedPostProcess_, failedPostProcess_, args_, argValue_, fi_, loadedDispose) { }

    protected override bool DoSuccess() {
        if (!this.isThrough) {
            // When isThrough is set, no texture is taken from the response.
            this.resultObject.texture = base.www.texture;
        }
        return base.DoSuccess();
    }

    protected override void DoDispose() { }

    /// <summary>
    /// Destroys the texture and nulls it, so repeated calls do nothing.
    /// </summary>
    public override void Unload() {
        if (null != this.resultObject.texture) {
            Object.Destroy(this.resultObject.texture);
            this.resultObject.texture = null;
        }
    }
}

/**
 * End of File. 
 */
}
