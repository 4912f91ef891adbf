/*
 * Keeps the loaded components keyed by guid and drives their lifecycle: loading them from PAK
 * files or distribution orders, gating each load in AddComponents on saved exposed options and
 * order permissions, and assembling, activating, deactivating and removing them in bulk. A load
 * resolves the concrete type from the class and assembly names stored in the package's
 * ComponentInformation, creates an instance, and lets that instance read its own package.
 * Components loaded from loose PAK paths are listed to LOADED_COMPONENT_PATH by
 * SaveComponentsToDisk and reloaded by LoadComponentsFromFile. Order-based components are synced
 * with the distribution list by ActivateOfflineComponents and DeactivateOfflineComponents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using Microsoft.CSharp;
using static FenviDex.Network;
using static FenviDex.Network.Distribution;

namespace FenviDex
{
    /// <summary>
    /// Component manager is the workhorse for handling 'dynamically' (hot swappable, version insensitive)
    /// components.  It is responsible for initializing, managing, and releasing a variable number of components.
    /// </summary>
    public class ComponentManager
    {
        /// <summary>
        /// Pairs a loaded component with the distribution order it came from; Order stays null for
        /// components added without one, and SaveComponentsToDisk relies on that null to decide
        /// what to persist.
        /// </summary>
        public class ComponentContainer
        {
            public BaseComponents Component { get; set; }
            public System.Reflection.Assembly Assembly { get; set; }
            public fistrobutionOrdersOrder Order { get; set; }
        }

        // Ref to method groups captured during runtime, saved to disk when memory scanner is activated.  Note:
        // after memory scanner is activated, the exposed settings need to be reassigned to users options (GlobalVariables.componentSettings.settingsManager
        // exposes the reset method for this)
        [XmlIgnore]
        [Browsable(false)]
        public static List<MethodGroup> methodGroupRef { get; set; }

        // Saved to disk when memory scanner is activated.  Contains all captured assemblies in the byte codes that were turned into method groups.
        // Works mostly but rebuilding the assemblies in the future is not supported by microsoft and though they will load, the methods dont' behave
        // in the same way as the scripts they came from.  Advise that these not be used; getting them wrong can have unpredicible results.
        [XmlIgnore]
        [Browsable(false)]
        public static List<ExpressionComponent> expressionsRef { get; set; }


        /**
         *
            Variables
         */
        public Dictionary<Guid, ComponentContainer> components = new Dictionary<Guid, ComponentContainer>(); //Only component dictionary should be used during runtime

        /*
         * 
            Class methods
         *
         */

        public bool HasLoaded()
        {
            // Becomes true as soon as AddComponents is handed any non-null component, even one it
            // then refuses with SettingMismatch.
            return m_hasLoadedOnce;
        }

        /// <summary>
        /// Held by the bulk menu, activation, assembly and key-map loops and by AddComponents and
        /// RemoveComponents while they change the dictionary, so those locked paths do not
        /// interleave.
        /// </summary>
        private readonly object m_componentLock = new object();
        private bool m_hasLoadedOnce = false;

        /// <summary>
        /// Set by AddCursor after the add attempt, independent of the result AddComponents
        /// returned.
        /// </summary>
        private BaseComponents m_cursor = null;

        public void ReloadMenuComponentsOnActivate()
        {
            lock (m_componentLock)
            {
                foreach (ComponentContainer component in components.Values)
                {
                    // Only components whose runtime type is exactly MenuComponents match;
                    // subclasses are skipped, as in the other menu loops below.
                    if (component.Component.GetType() == typeof(MenuComponents))
                    {
                        ((MenuComponents)(component.Component)).ReloadOnNextActivate();
                    }
                }
            }
        }

        public void ActivateAllMenuComponents(D3DXInterface d3d, StatTracker statTracker, Guinan guinan, bool visible, bool forceRefresh = false)
        {
            lock (m_componentLock)
            {
                foreach (ComponentContainer component in components.Values)
                {
                    // setHiddenDefault is assigned before Activate so the hidden state is already
                    // in place during activation; forceRefresh is passed on as the fullReset
                    // argument.
                    if (component.Component.GetType() == typeof(MenuComponents))
                    {
                        ((MenuComponents)(component.Component)).setHiddenDefault = !visible;
                        ((MenuComponents)(component.Component)).Activate(d3d, statTracker, guinan, forceRefresh);
                    }
                }
            }
        }

        public void RefreshAllMenus(D3DXInterface d3d, StatTracker statTracker, Guinan guinan)
        {
            lock (m_componentLock)
            {
                foreach (ComponentContainer component in components.Values)
                {
                    if (component.Component.GetType() == typeof(MenuComponents))
                    {
                        ((MenuComponents)(component.Component)).Refresh();
                    }
                }
            }
        }

        public void DeactivateComponents()
        {
            lock (m_componentLock)
            {
                foreach (ComponentContainer component in components.Values)
                {
                    // Each component is deactivated with destroy set but stays in the dictionary;
                    // RemoveAllComponents calls this before clearing it.
                    component.Component.Deactivate(true);
                }
            }
        }

        public void AddCursor(BaseComponents cursor)
        {
            // The cursor goes through the same settings and order checks as any other component
            // and is assembled on success.
            AddComponents(cursor, true);
            m_cursor = cursor;
        }

        public BaseComponents GetCursor()
        {
            return m_cursor;
        }

        /// <summary>
        /// Applies the user's saved enabled state to the component and returns its exposed options, if any.
        /// </summary>
        /// <param name="component"></param>
        private ComponentExposedOptions SetComponentSavedSettings(BaseComponents component)
        {
            // Enabled is the default when there is no settings manager or it holds no saved
            // options for this component.
            component.enabled = true;

            if (GlobalVariables.componentSettings != null && GlobalVariables.componentSettings.settingsManager != null)
            {
                ComponentExposedOptions options = GlobalVariables.componentSettings.settingsManager.GetExposedOptionsForComponent(component);
                if (options != null)
                {
                    // The saved enabled state overrides that default; the returned options let
                    // AddComponents check the install flag and the recorded path.
                    component.enabled = options.enabled;
                    return options;
                }
            }

            return null;
        }

        public static bool IsComponentRequired(BaseComponents component)
        {
            return component.disallowRemoval;
        }

        /// <summary>
        /// Example: loaded orders 0, 3 and 5 give 6; four components all at order 0 give 4; an
        /// empty dictionary gives 0.
        /// </summary>
        public Int32 GetHighestOrderLoaded()
        {
            Int32 highestOrderLoaded = 0;
            foreach (ComponentContainer comp in components.Values)
            {
                int order = comp.Component.GetOrderLoaded();
                if (order > highestOrderLoaded)
                {
                    highestOrderLoaded = order;
                }
            }

            // If manually loading, preserving load order after loading order items assumes they are placed newest -> oldest but
            // this may not always be the case because the user can load items that are at the bottom of a list which may be higher or lower
            // than the current highest loaded component, and the order order of the list isn't taken into account in that regard.  this is
            // why in the auto load process order is important to correct this.
            if (highestOrderLoaded == 0)
            {
                // A highest order of zero means no component has a positive order yet, so the
                // component count is used as the next slot.
                return components.Count;
            }

            return highestOrderLoaded + 1;
        }

        public void InstallComponent(BaseComponents component, bool uninstall = true)
        {
            if (component == null) return;

            // With uninstall set, any loaded component with the same guid is first uninstalled
            // through its order, which marks its options not installed and removes it.
            if (uninstall)
            {
                BaseComponents oldComponent = GetComponent(component.GetGuid());
                if (oldComponent != null && oldComponent.componentInformation != null && oldComponent.componentInformation.order != null)
                {
                    UninstallComponent(oldComponent.componentInformation.order);
                }
            }

            ComponentExposedOptions options = GlobalVariables.componentSettings.settingsManager.GetExposedOptionsForComponent(component);
            if (options != null)
            {
                // Marking the options installed and clearing uniquePath lets the path check in
                // AddComponents pass: installed is true and the stored path is null, so neither
                // refusal condition holds and the current location is then recorded. With
                // uninstall false, an existing path is kept and compared.
                options.installed = true;
                if (uninstall) options.uniquePath = null;
            }

            // The component is assembled at once and flagged as a manual load; the returned result
            // is not used, and the component and its options are enabled afterwards before input
            // triggers reload.
            AddComponents(component, true, component.componentInformation.order, true);

            component.enabled = true;
            if (options != null) options.enabled = true;
            RecursionMain.GetCore().LoadInputTriggers();
        }

        /// <summary>
        /// Success means the component is in the dictionary; SettingMismatch means saved options or
        /// order permissions refused it; DoesNotExist covers a null component or a package that
        /// yields none; Failure is an exception while loading.
        /// </summary>
        public enum LoadComponentResult { Success, Failure, SettingMismatch, DoesNotExist };

        public ComponentManager.LoadComponentResult AddComponents(BaseComponents component, bool assemble = false, fistrobutionOrdersOrder order = null, bool isManuallyLoading = false)
        {
            lock (this.m_componentLock)
            {
                if (component != null)
                {
                    // Set before any check, so HasLoaded and SaveComponentsToDisk count even a
                    // refused component as a load.
                    this.m_hasLoadedOnce = true;

                    Guid id = component.GetGuid();

                    // Determine accessibility based on settings / which menu list a component is located on (i.e. never or offline/auto or online)
                    bool canManualLoad = (order == null || order.CanManualLoad());
                    // A null order permits both manual and automatic loading.
                    bool canAutoLoad = (order == null || order.CanAutoLoad());

                    bool isOfflineComponentLoad = false;
                    // Only a guid not yet in the dictionary gets a fresh load order; replacing an
                    // existing entry keeps whatever order value the incoming object already
                    // carries.
                    if (!this.components.ContainsKey(id)) component.SetOrderLoaded(this.GetHighestOrderLoaded());

                    ComponentExposedOptions options = this.SetComponentSavedSettings(component);
                    if (options != null)
                    {
                        string path = options.uniquePath;
                        // The expected path is built from the order stored on the component's own
                        // information, not from the order argument, and is compared
                        // case-insensitively.
                        string correctPath = Distribution.BuildCorrectInstallLocation(component.componentInformation.order, false);

                        // Refused when a manually loadable component was never marked installed,
                        // or when it was installed at a recorded path that differs from the
                        // current install location; a null stored or expected path skips that
                        // second test.
                        if ((canManualLoad && !options.installed) || (options.installed && path != null && correctPath != null && !correctPath.Equals(path, StringComparison.InvariantCultureIgnoreCase)))
                        {
                            return LoadComponentResult.SettingMismatch;
                        }

                        // The current location is recorded, and any manually loadable component
                        // with saved options counts as an offline load.
                        options.uniquePath = correctPath;
                        isOfflineComponentLoad = canManualLoad;
                    }
                    else
                    {
                        // Without saved options, an offline load needs both manual permission and
                        // an explicit manual load, as InstallComponent requests.
                        isOfflineComponentLoad = (canManualLoad && isManuallyLoading);
                    }

                    // Example: an order that allows only manual loading, reached through
                    // LoadComponent with no saved options, gives isOfflineComponentLoad false and
                    // canAutoLoad false, so it is refused.
                    if (!isOfflineComponentLoad && !canAutoLoad)
                    {
                        return LoadComponentResult.SettingMismatch;
                    }

                    // The indexer replaces any existing entry with the same guid rather than
                    // throwing.
                    this.components[id] = new ComponentManager.ComponentContainer() { Component = component, Order = order };

                    // A game state component becomes the global game state; every other component
                    // is linked to the current global one, and LoadGameStateMethods can relink all
                    // of them later.
                    if (typeof(GameStateComponents).IsAssignableFrom(component.GetType()))
                    {
                        GlobalVariables.SetGameState((GameStateComponents)(component));
                    }
                    else
                    {
                        component.LinkGameStateComponents(GlobalVariables.gameState);
                    }

                    // The plugin manager is told of the load before any assembly runs.
                    GlobalVariables.pluginManager.OnComponentLoaded(component);

                    if (assemble)
                    {
                        component.Assemble();
                    }

                    return LoadComponentResult.Success;
                }
            }

            // Reached only for a null component.
            return LoadComponentResult.DoesNotExist;
        }

        public void RemoveAllComponents()
        {
            // DeactivateComponents takes the lock separately before the dictionary is cleared;
            // unlike RemoveComponents, exposed variables and triggers are not cleaned per
            // component, only the global script variables afterwards.
            this.DeactivateComponents();
            lock (this.m_componentLock)
            {
                components.Clear();
            }

            GlobalVariables.componentSettings.RemoveGlobalScriptVariablesOnShutdown();
        }

        public void RemoveComponent(fistrobutionOrdersOrder order)
        {
            // Matching is by order reference or sha; nothing happens when no loaded component
            // matches.
            ComponentManager.ComponentContainer container = GetComponentContainerByOrder(order);
            if (container != null)
            {
                this.RemoveComponents(container.Component);
            }
        }

        public void UninstallComponent(fistrobutionOrdersOrder order)
        {
            // The component's saved options are marked uninstalled with the path cleared before
            // removal, so a later AddComponents treats a manually loadable copy as not installed.
            BaseComponents comp = this.GetComponentContainerByOrder(order).Component;
            
            ComponentExposedOptions options = GlobalVariables.componentSettings.settingsManager.GetExposedOptionsForComponent(comp);
            if (options != null)
            {
                options.installed = false;
                options.uniquePath = null;
            }

            this.RemoveComponents(comp);
        }

        public bool RemoveComponents(params BaseComponents[] inComponents)
        {
            bool removedAny = false;
            lock (this.m_componentLock)
            {
                // A null array returns false; otherwise the result is true whenever at least one
                // component was given, since each element is processed without a success check.
                if (inComponents == null) return false;

                foreach (BaseComponents component in inComponents)
                {
                    component.Deactivate(true);
                    // The thread sleeps 100 ms per component while still holding the lock, so
                    // removing n components blocks other locked callers for at least n tenths of a
                    // second.
                    System.Threading.Thread.Sleep(100);

                    // Script variables are removed before the dictionary entry and exposed
                    // variables after it, and unused triggers are pruned once per component.
                    GlobalVariables.componentSettings.RemoveGlobalScriptVariablesOnShutdown(component);

                    this.components.Remove(component.GetGuid());

                    GlobalVariables.componentSettings.settingsManager.RemoveExposedVariablesForComponent(component);
                    GlobalVariables.componentSettings.RemoveUnusedTriggers();
                    removedAny = true;
                }
            }

            return removedAny;
        }

        public ComponentManager.LoadComponentResult LoadComponent(fistrobutionOrdersOrder order, bool buildFullPath = true)
        {
            if (order == null) return LoadComponentResult.DoesNotExist;

            // buildFullPath resolves the install location from the order; otherwise the order's
            // clientpath is used as given.
            String filePath = buildFullPath ? Distribution.BuildCorrectInstallLocation(order, true) : order.clientpath;
            return LoadComponent(new ComponentFileInformation()
            {
                order = order,
                filePath = filePath
            });
        }

        public ComponentManager.LoadComponentResult LoadComponent(ComponentFileInformation info)
        {
            try
            {
                // A path that does not exist as given is treated as relative to the application
                // startup folder, and the changed path is written back into info.
                if (!System.IO.File.Exists(info.filePath))
                {
                    info.filePath = Application.StartupPath + "\\" + info.filePath;
                }

                // Null comes back when the PAK, its ComponentInformation or the named type cannot
                // be found, which leads to DoesNotExist.
                object baseComponent = CreateComponentFromPAK(info.filePath);
                if (baseComponent != null)
                {
                    BaseComponents component = (BaseComponents)baseComponent;
                    // The order from info overwrites the one read from the package, and the
                    // component is added without assembly.
                    component.componentInformation.order = info.order;
                    return AddComponents(component, false, info.order);
                }
            }
            catch(Exception ex)
            {
                // Any exception becomes Failure; a FileNotFoundException carried as the inner
                // exception is also passed to ErrorHandling.
                GlobalLog.Log("Failed component load " + (info.filePath ?? "unknown component. ") + ex);
                if (ex.InnerException != null && ex.InnerException.GetType() == typeof(FileNotFoundException))
                {
                    ErrorHandling.HandleException(ex.InnerException);
                }

                return ComponentManager.LoadComponentResult.Failure;
            }
           
            return ComponentManager.LoadComponentResult.DoesNotExist;
        }

        public void LoadComponentsFromFile()
        {
            // Loading is skipped entirely for users without local file access.
            if (!GlobalVariables.network.distribution.GetUser().HasLocalFileAccess()) return;

            List<ComponentFileInformation> failedComponents = new List<ComponentFileInformation>();
            if (File.Exists(GlobalVariables.LOADED_COMPONENT_PATH))
            {
                try
                {
                    using (StreamReader sr = new StreamReader(GlobalVariables.LOADED_COMPONENT_PATH))
                    {
                        // The file holds the list written by SaveComponentsToDisk, so its entries
                        // carry a path and guid but no order.
                        List<ComponentFileInformation> extractedPathList = XMLConversion.FromXML<List<ComponentFileInformation>>(sr.ReadToEnd());
                        foreach (ComponentFileInformation info in extractedPathList)
                        {
                            ComponentManager.LoadComponentResult result = LoadComponent(info);

                            // This is a bit sloppy but treat a failed load differently than only the removal of an order
                            if (result == ComponentManager.LoadComponentResult.Failure)
                            {
                                // Only Failure results are collected; SettingMismatch and
                                // DoesNotExist entries are not reported.
                                failedComponents.Add(info);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A read or parse error stops the remaining loads and skips the
                    // failed-component report.
                    GlobalLog.Log("Unable to load components from XML.");
                    MessageBox.Show("Error loading components from file: " + GlobalVariables.LOADED_COMPONENT_PATH + "\n\nRestoring defaults.");
                    return;
                }
            }

            // Error handling: files were unable to be loaded
            if (failedComponents.Count > 0)
            {
                String filesFailedToLoad = "Failed to load the following components:\n";

                foreach (ComponentFileInformation fileInfo in failedComponents)
                {
                    // Only the file name of each failed path appears in the message.
                    FileInfo info = new FileInfo(fileInfo.filePath);

                    if (info != null)
                    {
                        filesFailedToLoad += "\n" + info.Name;
                    }
                }

                MessageBox.Show(filesFailedToLoad);
            }
        }

        public void SaveComponentsToDisk()
        {
            if (!GlobalVariables.network.distribution.GetUser().HasLocalFileAccess()) return;

            // Nothing is written until some component has been added, so the saved list is not
            // overwritten before a load has happened.
            if (m_hasLoadedOnce)
            {
                // Only components with no order and a non-empty PAK path are saved, keyed by their
                // dictionary guid; order-based components are left to ActivateOfflineComponents.
                List<ComponentFileInformation> pakPaths = components.Where(component => (component.Value.Order == null && !String.IsNullOrEmpty(component.Value.Component.GetPAKFilePath()))).Select(
                    component => new ComponentFileInformation()
                    {
                        filePath = component.Value.Component.GetPAKFilePath(),
                        guid = component.Key
                    }).ToList();

                // The list file is overwritten on each save.
                using (StreamWriter sw = new StreamWriter(GlobalVariables.LOADED_COMPONENT_PATH))
                {
                    sw.Write(XMLConversion.ToXML(pakPaths));
                }
            }
        }

        public bool ActivateOfflineComponents()
        {
            // Nothing loads while the distribution reports that a restart is required.
            if (GlobalVariables.network.distribution.ProgramRestartRequired()) return false;

            // Selects enabled orders that are not loaded yet, matched by reference or sha, and
            // whose mod files are all installed; the query runs lazily while the loop loads each
            // order.
            var offlineComponentsToEnable = from order in GlobalVariables.network.distribution.GetComponents()
                                            where
                                                order.IsEnabled() && 
                                                GetComponentContainerByOrder(order) == null && 
                                                GlobalVariables.network.distribution.AreAllModFilesInstalled(order.mod)
                                            select order;

            bool loaded = false;
            foreach (fistrobutionOrdersOrder order in offlineComponentsToEnable)
            {
                // True if at least one load succeeded; refused or failed loads do not change the
                // result.
                if (LoadComponent(order) == LoadComponentResult.Success)
                {
                    loaded = true;
                }
            }

            return loaded;
        }

        public bool DeactivateOfflineComponents()
        {
            List<fistrobutionOrdersOrder> allComponents = GlobalVariables.network.distribution.GetComponents();

            // The disable list is materialized before removal and holds orders that are turned
            // off, auto-loadable and currently loaded.
            var offlineComponentsToDisable = (from order in allComponents
                                             where
                                                 !order.IsEnabled() && 
                                                 order.CanAutoLoad() &&
                                                 GetComponentContainerByOrder(order) != null
                                             select order).ToList();

            // Remove components after the fact; if some were ddeleted it might be useful in the future to check what
            // isnide the current order list versus the active loaded component list.
            foreach (fistrobutionOrdersOrder order in offlineComponentsToDisable)
            {
                RemoveComponent(order);
            }

            // Also picks loaded components whose order is no longer in the distribution list;
            // List.Contains uses the order type's default equality.
            var componentsToRemove = from component in components 
                                     where component.Value.Order != null && !allComponents.Contains(component.Value.Order)
                                     select component.Value.Component;

            // ToArray runs the query before RemoveComponents changes the dictionary it enumerates;
            // RemoveComponents always runs, and the result is true if it removed anything or any
            // order was disabled above.
            return RemoveComponents(componentsToRemove.ToArray<BaseComponents>()) || offlineComponentsToDisable.Count() > 0;
        }


        public List<ComponentInformation> GetComponentInformationForModFiles(String modId)
        {
            List<ComponentInformation> output = new List<ComponentInformation>();

            foreach (fistrobutionOrdersOrder order in GlobalVariables.network.distribution.GetComponentsForMod(modId))
            {
                // Each order's install location is read as a PAK and its ComponentInformation
                // tagged with that order; orders with no readable information are left out of the
                // list.
                String directory = Distribution.BuildCorrectInstallLocation(order, true);
                ComponentInformation info = RetrieveComponentInformationFromFile(directory);
                if (info != null)
                {
                    info.order = order;
                    output.Add(info);
                }
            }

            return output;
        }

        public BaseComponents GetComponent(Guid guid)
        {
            ComponentContainer cc;
            if (components.TryGetValue(guid, out cc))
            {
                return cc.Component;
            }

            return null;
        }

        public ComponentContainer GetComponentContainer(Guid guid)
        {
            ComponentContainer cc;
            if (components.TryGetValue(guid, out cc))
            {
                return cc;
            }

            return null;
        }

        public ComponentContainer GetComponentContainerByOrder(fistrobutionOrdersOrder order)
        {
            // A null order returns null without scanning.
            if (order == null) return null;
            foreach (var container in components)
                if (container.Value.Order == order || (container.Value.Order != null && container.Value.Order.sha == order.sha))
                {
                    // Matches the same order object or any order with the same sha, and as a side
                    // effect writes the given order into the component's information, so later
                    // reads see the caller's order object.
                    container.Value.Component.componentInformation.order = order;
                    return container.Value;
                }

            return null;
        }

        public List<ComponentContainer> GetComponentsByModId(string id)
        {
            // A null id returns null, while an id with no matches returns an empty list.
            if (id == null) return null;

            List<ComponentContainer> moddedComponents = new List<ComponentContainer>();

            foreach(var container in components)
                if (container.Value.Order != null && container.Value.Order.mod == id)
                    moddedComponents.Add(container.Value);

            return moddedComponents;
        }

        public MenuComponents GetMenuComponentsByMenuID(short id)
        {
            foreach (ComponentContainer component in components.Values)
            {
                // Exact type match, as in the menu loops; the first component with the id in
                // dictionary enumeration order is returned.
                if (component.Component.GetType() == typeof(MenuComponents) && ((MenuComponents)(component.Component)).menuID == id)
                {
                    return (MenuComponents)(component.Component);
                }
            }

            return null;
        }

        public void BuildKeyMapFromComponents(SettingsComponents map)
        {
            if (map != null)
            {
                lock (this.m_componentLock)
                {
                    foreach (ComponentContainer component in this.components.Values)
                    {
                        map.BuildFromComponents(component.Component);
                    }
                }
            }
        }

        public void LoadComponentSettings(SettingsComponents map)
        {
            if (map != null)
            {
                // Component keys are built first, then the remaining keys, and only then are
                // script variables set from exposed options.
                BuildKeyMapFromComponents(map);
                map.LoadNonComponentKeys();
                map.SetGlobalScriptVariablesFromExposedOptions();
            }
        }

        public void LoadGameStateMethods(GameStateComponents gameState)
        {
            lock (this.m_componentLock)
            {
                foreach (ComponentContainer component in this.components.Values)
                {
                    // Relinks every component to the given game state, which also reaches
                    // components added before the global game state was set.
                    component.Component.LinkGameStateComponents(gameState);
                }
            }
        }

        /**
         *
         *  Loading Functions
         * 
         */

        //Should be overridden by children types
        public virtual void AssembleAll()
        {
            // The static list is emptied in place when it exists, so any holder of the previous
            // reference sees it cleared before the components reassemble.
            if (expressionsRef != null) expressionsRef.Clear(); else
                expressionsRef = new List<ExpressionComponent>();

            lock (this.m_componentLock)
            {
                foreach (ComponentContainer cc in this.components.Values)
                {
                    cc.Component.Assemble();
                }
            }
        }

        //Should overridden by children types
        public virtual void InitializeAll(D3DXInterface d3d, StatTracker statTracker, Guinan guinan)
        {
            lock (this.m_componentLock)
            {
                foreach (ComponentContainer cc in this.components.Values)
                {
                    // Each component is activated with fullReset true and then deactivated without
                    // destroy, so every component is inactive once initialization ends.
                    cc.Component.Activate(d3d, statTracker, guinan, true);
                    cc.Component.Deactivate(); //Inactivate any components that may have accidentally gotten activated
                }
            }
        }

        public static object CreateComponentFromXML(String filePath)
        {
            ComponentInformation info = ComponentManager.GetComponentInformationFromXML(filePath);

            if (info != null && info.classType != null)
            {
                // The type is resolved from the class and assembly names that Assemble or
                // InitializeOnNull stored; Type.GetType returns null when either cannot be found.
                Type type = Type.GetType(info.classType + ", " + info.assembly);
                if (type != null)
                {
                    // The new instance is assembled with the XML path; a type that is not a
                    // BaseComponents fails the cast with an exception.
                    object component = type.CreateInstance();
                    if (component != null)
                    {
                        ((BaseComponents)(component)).Assemble(filePath);
                        return component;
                    }
                }
            }

            return null;
        }

        public ComponentInformation RetrieveComponentInformationFromFile(String filePath)
        {
            ComponentInformation info;
            PAKFormat pak = BaseComponents.RetrievePAKFromFile(filePath);

            if (pak != null && 
                BaseComponents.ExtractObjectFromPAK<ComponentInformation>(pak, out info))
            {
                return info;
            }

            return null;
        }

        public static object CreateComponentFromPAK(fistrobutionOrdersOrder order)
        {
            // Resolves the full install path for the order and stores the order on the loaded
            // information.
            object retComp = ComponentManager.CreateComponentFromPAK(Distribution.BuildCorrectInstallLocation(order, true));
            if (retComp != null)
            {
                BaseComponents component = (BaseComponents)retComp;
                component.componentInformation.order = order;
                return component;
            }

            return null;
        }

        public static object CreateComponentFromPAK(String filePath)
        {
            ComponentInformation info;
            // The package is read here only to find the type; LoadFromPAKFile then reads the same
            // file again into the new instance, clearing its data first and recording the PAK
            // path.
            PAKFormat pak = BaseComponents.RetrievePAKFromFile(filePath);

            if (pak != null && BaseComponents.ExtractObjectFromPAK<ComponentInformation>(pak, out info) && info != null && info.classType != null)
            {
                Type type = Type.GetType(info.classType + ", " + info.assembly);
                if (type != null)
                {
                    object component = type.CreateInstance();
                    if (component != null)
                    {
                        ((BaseComponents)(component)).LoadFromPAKFile(filePath);
                        return component;
                    }
                }
            }
            return null;
        }

        // Loads a ComponentPackage given a byte stream with PAK file format information
        public static object CreateComponentFromPAK(byte[] bytes)
        {
            ComponentInformation info;
            // Works like the path overload, but the instance loads from the bytes, so its PAK path
            // stays null and SaveComponentsToDisk will not list it.
            PAKFormat pak = BaseComponents.RetrievePAKFromBytes(bytes);

            if (pak != null && BaseComponents.ExtractObjectFromPAK<ComponentInformation>(pak, out info) && info != null && info.classType != null)
            {
                Type type = Type.GetType(info.classType + ", " + info.assembly);
                if (type != null)
                {
                    object component = type.CreateInstance();
                    if (component != null)
                    {
                        ((BaseComponents)(component)).LoadFromPAKFile(bytes);
                        return component;
                    }
                }
            }
            return null;
        }

        public static ComponentInformation GetComponentInformationFromXML(String filePath)
        {
            if (filePath != null && File.Exists(filePath))
            {
                using (StreamReader reader = new StreamReader(filePath))
                {
                    XmlRootAttribute xRoot = new XmlRootAttribute();
                    // The root is renamed to componentInfo so that element deserializes directly
                    // as ComponentInformation.
                    xRoot.ElementName = "componentInfo";
                    xRoot.IsNullable = true;

                    XmlSerializer serializer = new XmlSerializer(typeof(ComponentInformation), xRoot);
                    XmlTextReader xreader = new XmlTextReader(reader);
                    // With no resolver, external DTDs and entities referenced by the file are not
                    // fetched.
                    xreader.XmlResolver = null;
                    // The reader moves to the first componentInfo element at any depth, and only
                    // that subtree is deserialized, so the rest of the component XML is ignored.
                    xreader.ReadToDescendant("componentInfo");
                    ComponentInformation output = (ComponentInformation)(serializer.Deserialize(xreader.ReadSubtree()));
                    xreader.Close();
                    return output;
                }
            }
            return null;
        }
    }
}
