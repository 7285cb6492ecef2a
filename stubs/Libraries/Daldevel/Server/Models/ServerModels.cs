// Stands in for the server library's shared models that the server client sends and reads.
namespace Daldevel.Server.Models
{
    public class UserRoamingSettingModel
    {
    }
}

namespace Daldevel.Server.Models.Shared.Enums
{
    public enum ApplicationProtocols
    {
        NotUsed
    }
}
