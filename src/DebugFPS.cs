using UnityEngine;
using LanbeTix.Coro;

/// <summary>
/// Global-namespace subclass, so the type can be named without the LanbeTix namespace.
/// </summary>
public class DebugFPS : LanbeTix.DebugFPS
{
};
