// Framework namespaces that some files import although nothing they use lives there; declaring
// them keeps those using directives valid.
namespace LanbeTix.Lib {}
namespace LanbeTix.Lib.Persistence {}
namespace LanbeTix.Lib2D {}
namespace LanbeTix.Utils {}
