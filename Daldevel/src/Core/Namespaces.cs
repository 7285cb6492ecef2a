// Namespaces of the Core library that the first-commit files import but take no type from yet.
namespace Core.Managers
{
}

namespace Core.Messages
{
}

namespace Core.Models.Data
{
}
