using System;
using UnityEngine;

using size_t = System.IntPtr;

namespace GooglePlayGames
{
  public class PluginVersion
  {
    /// <summary>
    /// These are compile-time constants, so assemblies that reference them keep the old values
    /// until they are rebuilt.
    /// </summary>
    public const int VersionInt = 2306;
    public const string VersionString = "0.9.02";

    /// <summary>
    /// The min gms core version code.
    /// </summary>
    public const long MinGmsCoreVersionCode = 4452000;
  }
}  // namespace GooglePlayGames
