using UnityEngine;

using xecs = LanbeTix.ConvertSystem;


/// <summary>
/// Empty subclass that exposes the LanbeTix button under its short name.
/// </summary>
public class GUIButton : LanbeTix.Gfx.GUIButton {

}
