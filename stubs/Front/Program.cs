// Stand-in for the front program's start: it finds the plugin in the given assembly and asks for
// its licence module, as the front does before it creates a plugin.
using System;
using System.Linq;
using System.Reflection;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;

namespace Front
{
    static class Program
    {
        internal static int Main(string[] args)
        {
            var pluginType = Assembly.LoadFrom(args[0]).GetTypes().First(t => typeof(IFrontPlugin).IsAssignableFrom(t));
            var moduleId = pluginType.GetCustomAttribute<PluginLicenseModuleIdAttribute>().ModuleId;
            Console.WriteLine($"Plugin {pluginType.Name} asks for licence module {moduleId}.");
            if (!RequestLicense(moduleId))
            {
                Console.WriteLine($"Plugin {pluginType.Name} was not started: licence module {moduleId} is not granted.");
                return 1;
            }
            return 0;
        }

        // Stand-in for the licence server: no licence can be had here, so every request is refused.
        static bool RequestLicense(int moduleId)
        {
            return false;
        }
    }
}
