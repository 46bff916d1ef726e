using UnityEngine;

/*
	表示するだけのクラスです
*/
public class DebugMemory : LanbeTix.DebugMemory
{
    /// <summary>
    /// Adds nothing of its own; all overlay behaviour is in LanbeTix.DebugMemory.
    /// </summary>
    public DebugMemory()
    {
    }
}
