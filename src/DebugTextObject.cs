using UnityEngine;


/// <summary>
/// Global-namespace subclass, so the component can be named without the LanbeTix namespace.
/// </summary>
public class DebugTextObject : LanbeTix.DebugTextObject {
};
