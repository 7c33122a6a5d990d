// Named by the files' usings; nothing of the game lives here yet.
namespace PelbeLor.Library.Native
{
}

namespace PelbeLor.Library.Patterns
{
}
