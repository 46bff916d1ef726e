/**
 * Using
 */
using LanbeTix;
using LanbeTix.Gfx;

/// <summary>
/// Empty subclass that exposes the LanbeTix button under its short name.
/// </summary>
public class GUIAspectButton : LanbeTix.Gfx.GUIAspectButton {

}
