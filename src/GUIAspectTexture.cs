using LanbeTix.Gfx;


/// <summary>
/// Empty subclass that exposes the LanbeTix texture under its short name.
/// </summary>
public class GUIAspectTexture : LanbeTix.Gfx.GUIAspectTexture {

}
