using LanbeTix.Gfx;


/// <summary>
/// Empty subclass that exposes the LanbeTix fade under its short name.
/// </summary>
public class Fade : LanbeTix.Gfx.Fade {

}
