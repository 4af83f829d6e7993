// Namespaces that files of the add-in import but whose own types are not part of the source
// (DoublePocketDoorMaker.cs).
namespace Bravoro.Models.R13
{
}

namespace Bravoro.Core
{
}

namespace Bravoro.Graph
{
}

namespace Bravoro.Connectivity
{
}

namespace Bravoro.Utils
{
}

namespace Bravoro.Threading
{
}

namespace Bravoro.Factory.Hydrates
{
}
