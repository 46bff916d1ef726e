// Namespaces that files of the game folders import but take nothing from: each is made to exist
// by one empty type.
namespace LandeLor.Core.Draw { internal static class GameNamespaceAnchor { } }
namespace LandeLor.Game.Adx { internal static class GameNamespaceAnchor { } }
namespace LandeLor.Game.Button { internal static class GameNamespaceAnchor { } }
namespace LandeLor.Game.Event { internal static class GameNamespaceAnchor { } }
namespace LandeLor.Game.Scene { internal static class GameNamespaceAnchor { } }
namespace LandeLor.GameMain { internal static class GameNamespaceAnchor { } }
namespace Boss.Quest { internal static class GameNamespaceAnchor { } }
namespace LandeLor.Game.Menu.Character { internal static class GameNamespaceAnchor { } }
namespace LandeLor.Game.Menu.Quest { internal static class GameNamespaceAnchor { } }
namespace LandeLor.Game.Menu.TitleRoom { internal static class GameNamespaceAnchor { } }
