/*
 * Keeps loaded plugins keyed by the Guid each plugin reports, each in a container with its
 * assembly, its source order and an Enabled flag. LoadPluginTask loads the assembly from an
 * order's install path or a given file, creates the plugin type, links it to the Core and calls
 * Load. Most public methods forward a host event to every enabled plugin in dictionary order.
 * Shutting a plugin down only clears Enabled, so a later load reuses the same container and
 * instance. ActivateOfflinePlugins and DeactivateOfflinePlugins bring the loaded set in line with
 * the distribution's current plugin orders.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using static FenviDex.Network;
using static FenviDex.Network.Distribution;
using FenviDex.Plugins;

namespace FenviDex
{
	public sealed class PluginManager
	{
		/// <summary>
		/// A container with Enabled false stays in the dictionary, but every broadcast method skips
		/// it. Order is null for plugins loaded straight from a file path.
		/// </summary>
		public class PluginContainer
		{
			public IPlugin Plugin { get; set; }

			public System.Reflection.Assembly Assembly { get; set; }

			public fistrobutionOrdersOrder Order { get; set; }

            public bool Enabled { get; set; }
		}
		/// <summary>
		/// Keyed by the plugin's GetGuid value. A plugin reporting Guid.Empty is never added.
		/// </summary>
		private readonly Dictionary<Guid, PluginContainer> m_plugins = new Dictionary<Guid, PluginContainer>();
		/// <summary>
		/// Starts with the executing assembly. Each plugin assembly is added once, compared by
		/// FullName.
		/// </summary>
		private readonly List<Assembly> m_assemblies = new List<Assembly>();

		public PluginManager()
		{
			m_assemblies.Add(Assembly.GetExecutingAssembly());
		}

		public Dictionary<Guid, PluginContainer> GetPlugins()
		{
			return m_plugins;
		}

		public Assembly[] GetLoadedAssemblies()
		{
			return m_assemblies.ToArray();
		}

		/// <summary>
		/// Matches by the same order instance or by an equal sha. This lets a fresh order object
		/// from a reloaded list still find its loaded plugin. Containers with a null Order never
		/// match a non-null order.
		/// </summary>
		public bool IsPluginLoaded(fistrobutionOrdersOrder order)
		{
            return m_plugins.Values.Any(p => p.Order == order || (p.Order != null && p.Order.sha == order.sha));
		}

        public void ShutdownPlugin(PluginContainer pc)
        {
            pc.Enabled = false;
            pc.Plugin.Shutdown();
        }

		public PluginContainer[] GetPluginsFromOrder(fistrobutionOrdersOrder order)
		{
            return m_plugins.Values.Where(p => p.Order == order || (p.Order != null && p.Order.sha == order.sha)).ToArray();
		}

		/// <summary>
		/// With no argument, GetCallingAssembly names the assembly of the method that called this
		/// one, so plugin code gets its own container back. Returns the first match, or null.
		/// </summary>
		public PluginContainer GetPluginContainerFromAssembly(Assembly assembly = null)
		{
			Assembly callingAssembly = assembly ?? Assembly.GetCallingAssembly();
			foreach (PluginContainer pc in m_plugins.Values)
			{
				if (pc.Assembly == callingAssembly)
				{
					return pc;
				}
			}
			return null;
		}

		public void LoadPluginMainFormMenus()
		{
			foreach (PluginContainer pc in m_plugins.Values)
			{
                if (pc.Enabled)
                    pc.Plugin.OnMainFormLoad();
			}
		}

        public void UpdateNonComponentKeys(InputTriggers trigger, bool activate)
        {
            foreach (PluginContainer pc in m_plugins.Values)
            {
                if (pc.Enabled)
                    pc.Plugin.UpdateNonComponentKeys(trigger, activate);
            }
        }

        public void TrayContextMenuVisibilityChanged(object sender, EventArgs e)
        {
            foreach (PluginContainer pc in m_plugins.Values)
            {
                if (pc.Enabled)
                    pc.Plugin.TrayContextMenuVisibilityChanged(sender, e);
            }
        }

        public void SaveConfigs()
        {
            foreach (PluginContainer pc in m_plugins.Values)
            {
                if (pc.Enabled)
                    pc.Plugin.SaveConfig();
            }
        }

        public void OnConfigOpen(GUIConfiguration config)
        {
            foreach (PluginContainer pc in m_plugins.Values)
            {
                if (pc.Enabled)
                    pc.Plugin.OnConfigOpen(config);
            }
        }

		/// <summary>
		/// The first enabled plugin, in dictionary order, that returns a non-null item wins, and
		/// later plugins are not asked. Null means no plugin handled the type.
		/// </summary>
		public object GetExternalLibraryItem(string type, StatTracker statTracker, Guinan guinan)
		{
			foreach (PluginContainer pc in m_plugins.Values)
			{
			    if (pc.Enabled)
                {
                    object item = pc.Plugin.GetExternalLibraryItem(type, statTracker, guinan);
                    if (item != null)
                        return item;
                }
			}

			return null;
		}

		/// <summary>
		/// The variable is chained: each enabled plugin receives the previous plugin's result, so
		/// the last one's choice is returned. With no enabled plugins, the input comes back
		/// unchanged.
		/// </summary>
		public ScriptVariable ChooseDynamicScriptVariableFromType(Type dynamicTypeCheck, ScriptVariable scriptVariable)
		{
			foreach (PluginContainer pc in m_plugins.Values)
			{
                if (pc.Enabled)
				    scriptVariable = pc.Plugin.ChooseDynamicScriptVariableFromType(dynamicTypeCheck, scriptVariable);
			}

			return scriptVariable;
		}

		public void OnComponentLoaded(BaseComponents comp)
		{
			foreach (PluginContainer pc in m_plugins.Values)
			{
                if (pc.Enabled)
				    pc.Plugin.OnComponentLoaded(comp);
			}
		}

		public void OnStatTrackerInitialize(StatTracker statTracker)
		{
			foreach (PluginContainer pc in m_plugins.Values)
			{
                if (pc.Enabled)
    				pc.Plugin.OnStatTrackerInitialize(statTracker);
			}
		}

		public void OnGuinanInitialize(Guinan guinan)
		{
			foreach (PluginContainer pc in m_plugins.Values)
			{
                if (pc.Enabled)
    				pc.Plugin.OnGuinanInitialize(guinan);
			}
		}

		public void OnAllComponentsLoaded()
		{
			foreach (PluginContainer pc in m_plugins.Values)
			{
                if (pc.Enabled)
				    pc.Plugin.OnAllComponentsLoaded();
			}
		}

		private void RunAllPlugins()
		{
			foreach (PluginContainer pc in m_plugins.Values)
			{
                if (pc.Enabled)
				    pc.Plugin.Run();
			}
		}

		/// <summary>
		/// Plugins are awaited one after another, so a slow Frame delays every plugin after it in
		/// the same frame.
		/// </summary>
		public async Task PluginsFrame(double frameTime)
		{
			foreach (PluginContainer pc in m_plugins.Values)
			{
                if (pc.Enabled)
                    await pc.Plugin.Frame(frameTime);
			}
		}

		/// <summary>
		/// Unlike the broadcast methods, this ignores Enabled: already disabled plugins get
		/// Shutdown called again. Containers stay in the dictionary.
		/// </summary>
		public void ShutdownAllPlugins()
		{
			foreach (PluginContainer pc in m_plugins.Values)
			{
                pc.Enabled = false;
				pc.Plugin.Shutdown();
			}
		}

		public void BuildPluginComponents(BaseComponents components, bool skipLoaded = true, bool resetDefaults = false)
		{
			foreach (PluginContainer pc in m_plugins.Values)
			{
                if (pc.Enabled)
				    pc.Plugin.BuildComponents(components, skipLoaded, resetDefaults);
			}
		}

		/// <summary>
		/// Replaces each matched container's Order with the object from the current list. Later
		/// Contains checks and IsEnabled calls then see current data.
		/// </summary>
		public void RefreshPluginOrders()
		{
			foreach (fistrobutionOrdersOrder order in GlobalVariables.network.distribution.GetPlugins())
			{
				foreach (PluginContainer pc in this.GetPluginsFromOrder(order))
				{
					pc.Order = order;
				}
			}
		}

		/// <summary>
		/// Does nothing and returns false while a program restart is pending. Candidates are
		/// enabled, auto-loadable orders that are not yet loaded and have all mod files installed.
		/// Added to them are disabled containers whose order is enabled and still in the current
		/// list.
		/// </summary>
		public bool ActivateOfflinePlugins()
		{
			if (GlobalVariables.network.distribution.ProgramRestartRequired())
			{
				return false;
			}
			List<fistrobutionOrdersOrder> allPlugins = GlobalVariables.network.distribution.GetPlugins();
			List<fistrobutionOrdersOrder> offlineOrders = allPlugins.Where(order => order.IsEnabled() && order.CanAutoLoad()
			                                                                     && !IsPluginLoaded(order) && GlobalVariables.network.distribution.AreAllModFilesInstalled(order.mod)
			                                                                     ).ToList();
			offlineOrders.AddRange(m_plugins.Where(p => p.Value.Order != null && p.Value.Order.IsEnabled() && !p.Value.Enabled && allPlugins.Contains(p.Value.Order)).Select(p => p.Value.Order));
            // Each candidate is loaded here, once. Example: with two candidates where one fails,
            // the dialog names the failed one, RunAllPlugins still runs, and the method returns
            // true because candidates existed.
            List<fistrobutionOrdersOrder> badModList = offlineOrders.Where(order => LoadPlugin(order) == null).ToList();
			if (badModList.Any())
			{
				MessageBox.Show(badModList.Aggregate("Failed to load the following plugins:\n", (current, order) => current + (order.name + "\n")));
			}
			if (offlineOrders.Count > 0)
			{
				// Run is called on every enabled plugin, including ones that were already running
				// before this call.
				RunAllPlugins();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Collects containers whose order is now disabled but auto-loadable and loaded, plus
		/// containers whose order is no longer in the current list. Each is shut down and the list
		/// is returned. File-loaded containers have a null Order and are never collected.
		/// </summary>
		public List<PluginContainer> DeactivateOfflinePlugins()
		{
			List<fistrobutionOrdersOrder> allPlugins = GlobalVariables.network.distribution.GetPlugins();
			IEnumerable<fistrobutionOrdersOrder> disabledOrders = allPlugins.Where(order => !order.IsEnabled() && order.CanAutoLoad() && IsPluginLoaded(order));
			var pcList = new List<PluginContainer>();
			foreach (fistrobutionOrdersOrder order in disabledOrders)
			{
				pcList.AddRange(GlobalVariables.pluginManager.GetPluginsFromOrder(order));
			}
			pcList.AddRange(m_plugins.Where(c => c.Value.Order != null && !allPlugins.Contains(c.Value.Order)).Select(o => o.Value).ToArray());
			foreach (PluginContainer pc in pcList)
			{
				ShutdownPlugin(pc);
			}
			return pcList;
		}

		public void LoadPluginsFromConfig()
		{
			// Unlike ActivateOfflinePlugins, this tries every order in the list, with no enabled
			// or auto-load filter. It then runs all enabled plugins.
			List<fistrobutionOrdersOrder> badModList = GlobalVariables.network.distribution.GetPlugins().Where(order => LoadPlugin(order) == null).ToList();
			if (badModList.Any())
			{
				MessageBox.Show(badModList.Aggregate("Failed to load the following plugins:\n", (current, order) => current + (order.name + "\n")));
			}
			RunAllPlugins();
		}

		/// <summary>
		/// Requires the user to have local file access. The temporary order only carries the path,
		/// so LoadPluginTask uses it as is. Only this plugin's Run is called. Returns false for no
		/// access, a missing file, no usable plugin type or a load error.
		/// </summary>
		public bool LoadPlugin(string filePath)
		{
			if (GlobalVariables.network.distribution.GetUser().HasLocalFileAccess())
			{
                fistrobutionOrdersOrder order = new fistrobutionOrdersOrder { clientpath = filePath };
				IPlugin plugin = LoadPlugin(order, false);
				if (plugin != null)
				{
					plugin.Run();
                    return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Compares each container's Order.mod with the mod's id. Containers without an order are
		/// ignored.
		/// </summary>
		public bool DoesModHavePluginsLoaded(modPropsJson mod)
		{
			foreach (PluginContainer pc in m_plugins.Values)
			{
			    if (pc.Order != null && pc.Order.mod == mod.id)
                {
                    return true;
                }
			}
		    return false;
		}

		private IPlugin LoadPluginTask(fistrobutionOrdersOrder order, bool buildFullPath = true)
		{
			try
			{
				// With buildFullPath, the install location is derived from the order; otherwise
				// clientpath is used directly.
				string modpath = buildFullPath ? Distribution.BuildCorrectInstallLocation(order, true) : order.clientpath;
				if (File.Exists(modpath))
				{
					AssemblyName name = AssemblyName.GetAssemblyName(modpath);
					Assembly asm = Assembly.Load(name);
				    Core core = RecursionMain.GetCore();
					// Only the first type that yields a non-null instance with a non-empty Guid is
					// registered and returned. Any other plugin types in the same assembly are not
					// loaded.
					foreach (Type type in asm.GetTypes())
					{
						if (type.IsInterface || type.IsAbstract || type.GetInterface(typeof(IPlugin).FullName) == null) continue;
						IPlugin plg = (IPlugin)GlobalFunctions.CreateInstance(type);
						if (plg != null)
						{
							Guid id = plg.GetGuid();
							if (id == Guid.Empty) continue;
							// For a known Guid, the existing instance is kept and re-enabled and
							// the new one is dropped. For a new order or a running instance, the
							// old instance is shut down first, then Load runs on it again.
							if (m_plugins.ContainsKey(id))
							{
								if (order.isNew || m_plugins[id].Enabled)
								{
									m_plugins[id].Plugin.Shutdown();
								}
								plg = m_plugins[id].Plugin;
                                m_plugins[id].Enabled = true;
							}
							else
							{
                                // A plugin loaded from a file keeps no order (its temporary order
                                // only carries the path), so DeactivateOfflinePlugins keeps it.
                                m_plugins.Add(id, new PluginContainer { Plugin = plg, Assembly = asm, Order = buildFullPath ? order : null, Enabled = true });
							}
							plg.LinkHost(core);
							plg.Load();
						    // A plugin loaded after the main form exists and the user is logged in
						    // gets OnMainFormLoad immediately, matching what
						    // LoadPluginMainFormMenus gives plugins loaded earlier.
						    if (core.GetMainForm() != null && core.IsUserLoggedIn())
						    {
						        plg.OnMainFormLoad();
						    }
							if (m_assemblies.Where(a => a.FullName == asm.FullName).Count() == 0)
							{
								m_assemblies.Add(asm);
							}
							return plg;
						}
					}

				}
				// Reached when the file does not exist or no type produced a usable plugin.
				return null;
			}
			catch (Exception ex)
			{
				string message = "Plugin: " + order.name + " failed to load.";
				ErrorHandling.HandleException(ex, message, true);
				return null;
			}
		}

		/// <summary>
		/// A plain pass-through, used by every caller that loads by order.
		/// </summary>
		private IPlugin LoadPlugin(fistrobutionOrdersOrder order, bool buildFullPath = true)
		{
			return LoadPluginTask(order, buildFullPath);
		}
	}
}
