using LanbeTix;


/// <summary>
/// Empty subclass that exposes the LanbeTix text label under its short name.
/// </summary>
public class GUITextBehaviour : LanbeTix.GUITextBehaviour {

}
