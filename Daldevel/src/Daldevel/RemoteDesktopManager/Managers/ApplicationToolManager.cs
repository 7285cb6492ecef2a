using Daldevel.RemoteDesktopManager.Business.Options;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>The tools of the tools menu: the built-in ones and those the user added (<see cref="Option.CustomToolList"/>).</summary>
    public static class ApplicationToolManager
    {
        /// <summary>The built-in tools, run against the selected entry's host.</summary>
        public static ApplicationToolCustom[] DefaultApplicationTools { get; } =
        {
            new ApplicationToolCustom { ID = new Guid("5f0d3b8e-2a44-4c1e-9b7a-6c1d2e3f4a01"), Name = "Ping", Command = "ping", Arguments = "-c 4 " + VariableManager.HostVariable },
            new ApplicationToolCustom { ID = new Guid("5f0d3b8e-2a44-4c1e-9b7a-6c1d2e3f4a02"), Name = "Traceroute", Command = "traceroute", Arguments = VariableManager.HostVariable }
        };

        /// <summary>Adds the built-in tools missing from the tool list (matched by ID), so it holds each once.</summary>
        public static void AddDefaultApplicationTools()
        {
            var tools = OptionManager.Options.CustomToolList;
            foreach (var tool in DefaultApplicationTools)
            {
                if (!tools.Any(t => t.ID == tool.ID))
                {
                    tools.Add(tool);
                }
            }
        }
    }
}
