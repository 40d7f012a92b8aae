// Stand-in for the host program's loader: finds the plug-ins and front-ends in the
// SDRSharp.*.dll files beside the exe.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.Host
{
    public static class PluginLoader
    {
        /// <summary>
        /// Every class implementing T (internal ones too) with a parameterless constructor.
        /// </summary>
        public static IEnumerable<Type> FindTypes<T>(string folder)
        {
            foreach (var file in Directory.GetFiles(folder, "SDRSharp.*.dll").OrderBy(f => f))
            {
                Type[] types;
                try
                {
                    types = Assembly.LoadFrom(file).GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                catch (BadImageFormatException)
                {
                    continue;
                }
                foreach (var type in types.Where(t => typeof(T).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null))
                {
                    yield return type;
                }
            }
        }

        public static T Create<T>(Type type)
        {
            return (T)Activator.CreateInstance(type, true);
        }

        /// <summary>
        /// Creates and initializes the plug-ins whose type name or DisplayName contains one of the
        /// filters (all of them without a filter).
        /// </summary>
        public static List<ISharpPlugin> LoadPlugins(string folder, ISharpControl control, IList<string> filters, Action<string, Exception> onError)
        {
            var result = new List<ISharpPlugin>();
            foreach (var type in FindTypes<ISharpPlugin>(folder))
            {
                ISharpPlugin plugin;
                try
                {
                    plugin = Create<ISharpPlugin>(type);
                    if (filters.Count > 0 && !filters.Any(f => Matches(type.Name, f) || Matches(plugin.DisplayName, f)))
                    {
                        continue;
                    }
                    plugin.Initialize(control);
                    // Settings first: a panel shows the values its plug-in holds when it is built.
                    (plugin as ISupportSettings)?.LoadSettings();
                    (plugin as ICanLazyLoadGui)?.LoadGui();
                }
                catch (Exception e)
                {
                    onError(type.FullName, e);
                    continue;
                }
                result.Add(plugin);
            }
            return result;
        }

        /// <summary>
        /// The front-ends whose type name contains the filter (all of them without one).
        /// </summary>
        public static List<Type> FindSources(string folder, string filter)
        {
            return FindTypes<IFrontendController>(folder).Where(t => filter == null || Matches(t.FullName, filter)).ToList();
        }

        private static bool Matches(string text, string filter)
        {
            return text != null && text.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
