/*
 * Holds the user's saved component settings: a key map from InputTriggers to the guids of the
 * components each key drives, and per-component exposed options (panel positions and script
 * variables), all written to and read from XML through the base class helpers. Assemble loads the
 * file and then InitializeOnNull fills any missing map, so the other methods can treat every map
 * as non-null afterwards. BuildFromComponents merges a component's computed defaults with its
 * saved options and registers its input triggers and trigger conditions; conditions with a
 * positive refresh time are also listed in autoUpdateTriggers. At run time CheckKeyState
 * edge-detects key presses against the key map, and CheckComponentTriggers evaluates trigger
 * conditions on the thread pool before activating or deactivating the matching components.
 * InputTriggers compares by guid and TriggerConditions by its expressions, and that equality
 * decides dictionary key identity throughout.
 */
using Polenter.Serialization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace FenviDex
{
    public sealed class SettingsComponents : BaseComponents
    {
        /// <summary>
        /// Only this object is saved to file; it stays null until Assemble or InitializeOnNull sets
        /// it.
        /// </summary>
        public SettingsManager settingsManager { get; set; } = null;

        /// <summary>
        /// Runtime map from each condition manager to the guids it drives; it is not part of
        /// SettingsManager, so it is rebuilt from components rather than loaded.
        /// </summary>
        public Dictionary<TriggerConditionsManager, ComponentTriggerInformation> triggers { get; set; } = null;
        /// <summary>
        /// Holds only the managers whose refreshTimeMs is above zero, and each value is the same
        /// ComponentTriggerInformation instance stored in triggers, so guid edits made through one
        /// map show in the other.
        /// </summary>
        public Dictionary<TriggerConditionsManager, ComponentTriggerInformation> autoUpdateTriggers { get; set; } = null;

        /// <summary>
        /// Taken only inside AddTriggerConditions; other readers and writers of the trigger maps do
        /// not lock.
        /// </summary>
        readonly object TriggerLock = new object();

        /// <summary>
        /// keyMap is keyed by InputTriggers, whose Equals and GetHashCode use only its guid, so two
        /// triggers with the same guid but different keys map to one entry.
        /// </summary>
        public class SettingsManager
        {
            public XmlDictionary<InputTriggers, ComponentTriggerInformation>
                keyMap
            { get; set; } = null;

            public XmlDictionary<Guid, ComponentExposedOptions>
                exposedOptions
            { get; set; } = null;

            /// <summary>
            /// Returns null when the component is null or has no saved entry; exposedOptions itself
            /// must already be non-null, which InitializeOnNull ensures.
            /// </summary>
            public ComponentExposedOptions GetExposedOptionsForComponent(BaseComponents component)
            {
                ComponentExposedOptions settings = null;

                if (component != null && exposedOptions.TryGetValue(component.GetGuid(), out settings))
                    return settings;
                else
                    return null;
            }

            /// <summary>
            /// Empties the variable list in place but keeps the entry, so the component's positions
            /// and uniquePath stay stored.
            /// </summary>
            public void RemoveExposedVariablesForComponent(BaseComponents component)
            {
                ComponentExposedOptions settings = null;

                if (component != null && exposedOptions.TryGetValue(component.GetGuid(), out settings) && settings.variables != null)
                    settings.variables.Clear();
            }
        }

        /// <summary>
        /// Any exception from loading is caught, logged and reported to the user, and the method
        /// then falls through to default initialization, so callers always get usable maps; the
        /// return value only says whether the file produced a manager.
        /// </summary>
        public override bool Assemble(string xmlFilePath = null)
        {
            try
            {
                settingsManager = LoadFromFile<SettingsManager>(xmlFilePath);
            }
            catch (Exception)
            {
                GlobalLog.Log("Unable to load settingsManager from XML.");
                MessageBox.Show("Error loading component settings from file: " + xmlFilePath + "\n\nRestoring defaults.");
            }

            // Read before InitializeOnNull, which would replace a null manager and hide the failed
            // load.
            bool loaded = (settingsManager != null);

            InitializeOnNull();

            return loaded;
        }

        /// <summary>
        /// Only replaces nulls, so calling it again never discards loaded data.
        /// </summary>
        public override void InitializeOnNull()
        {
            if (settingsManager == null)
                settingsManager = new SettingsManager();

            if (settingsManager.keyMap == null)
                settingsManager.keyMap = new XmlDictionary<InputTriggers, ComponentTriggerInformation>();

            if (settingsManager.exposedOptions == null)
                settingsManager.exposedOptions = new XmlDictionary<Guid, ComponentExposedOptions>();

            if (triggers == null)
                triggers = new Dictionary<TriggerConditionsManager, ComponentTriggerInformation>();

            if (autoUpdateTriggers == null)
                autoUpdateTriggers = new Dictionary<TriggerConditionsManager, ComponentTriggerInformation>();
        }

        /// <summary>
        /// Returns false without writing anything when no manager exists; otherwise returns the
        /// result of the base class save.
        /// </summary>
        public override bool SaveToFile(string filePath = null)
        {
            if (settingsManager != null)
            {
                RemoveNonComponentKeys();

                bool success = SaveToFile<SettingsManager>(settingsManager, filePath);

                LoadNonComponentKeys();

                return success;
            }

            return false;
        }

        /// <summary>
        /// Matches by guid, then returns the registeredInputKeyRef stored on the value;
        /// LoadInputTriggerReferences sets that to the dictionary key, so a caller holding a copy
        /// can reach the live key object. Returns null when there is no entry or the reference is
        /// unset.
        /// </summary>
        public InputTriggers GetInputTrigger(InputTriggers it)
        {
            ComponentTriggerInformation componentTriggerInformation;

            if (settingsManager.keyMap.TryGetValue(it, out componentTriggerInformation))
                return componentTriggerInformation.registeredInputKeyRef;

            return null;
        }

        /**
         *  Checks if either the input or trigger condition map contains the guid value.
         */
        public bool ContainsGuid(Guid guid)
        {
            // True when the guid is listed under any input key or under any trigger condition
            // manager.
            return (KeyMapContainsGuid(guid)
                || TriggersContainsGuid(guid));
        }

        /**
         *  Checks if the input key map contains a specific guid value.
         */
        public bool KeyMapContainsGuid(Guid guid)
        {
            // Null values are skipped, but each non-null value's guids list is read without a null
            // check.
            foreach (ComponentTriggerInformation ctf in settingsManager.keyMap.Values)
            {
                if (ctf == null)
                    continue;

                if (ctf.guids.Contains(guid))
                    return true;
            }

            return false;
        }

        /**
         *  Checks if the trigger condition map contains a specific guid value.
         */
        public bool TriggersContainsGuid(Guid guid)
        {
            foreach (ComponentTriggerInformation ctf in triggers.Values)
            {
                if (ctf == null)
                    continue;

                if (ctf.guids.Contains(guid))
                    return true;
            }

            return false;
        }

        /**
         * 
         *  This component's input key (if they have one) will be updated to reflect the newKey.
         *  
         */
        public void UpdateComponentKey(Guid componentGuid, Keys newKey)
        {
            // Changing key on the dictionary key object does not disturb the lookup, because the
            // hash and equality of InputTriggers depend only on guid.
            InputTriggers inputTrigger = GetInputTriggerByComponentGUID(componentGuid);

            if (inputTrigger != null)
                inputTrigger.key = newKey;
        }

        /// <summary>
        /// Removes the guid only from the first key that lists it. For example, a guid under keys A
        /// and B is removed from A only, and a second call removes it from B.
        /// </summary>
        public void RemoveComponentKey(Guid componentGuid)
        {
            InputTriggers inputTrigger = GetInputTriggerByComponentGUID(componentGuid);

            if (inputTrigger != null)
            {
                settingsManager.keyMap[inputTrigger].guids.Remove(componentGuid);

                // Drops the whole key once no component refers to it.
                if (settingsManager.keyMap[inputTrigger].guids.Count == 0)
                    settingsManager.keyMap.Remove(inputTrigger);
            }
        }

        /// <summary>
        /// Linear scan that returns the first key, in enumeration order, whose guid list contains
        /// the component.
        /// </summary>
        public InputTriggers GetInputTriggerByComponentGUID(Guid componentGuid)
        {
            foreach (KeyValuePair<InputTriggers, ComponentTriggerInformation> kvp in settingsManager.keyMap)
            {
                if (kvp.Value == null)
                    continue;

                foreach (Guid guid in kvp.Value.guids)
                {
                    if (Equals(guid, componentGuid))
                        return kvp.Key;
                }
            }

            return null;
        }

        /// <summary>
        /// Gives each value a link back to its own dictionary key, for both the key map and the
        /// trigger map, so code holding only a value can reach its key.
        /// </summary>
        public void LoadInputTriggerReferences()
        {
            foreach (KeyValuePair<InputTriggers, ComponentTriggerInformation> kvp in settingsManager.keyMap)
            {
                if (kvp.Value == null)
                    continue;

                kvp.Value.registeredInputKeyRef = kvp.Key;
            }

            foreach (KeyValuePair<TriggerConditionsManager, ComponentTriggerInformation> kvp in triggers)
            {
                if (kvp.Value == null)
                    continue;

                kvp.Value.registeredTriggersKeyRef = kvp.Key;
            }
        }

        public void LoadNonComponentKeys()
        {
        }

        public void RemoveNonComponentKeys()
        {
        }

        /**
         *  this returns a default Dictionary of PositionComponents that map back
         *  to the coordinates of the passed in component.
         */
        public static XmlDictionary<short, PositionComponents> RetrieveDefaultPositionCoordinatesForComponent(BaseComponents component)
        {
            // Keyed by panelID; a panel that appears twice keeps its last position.
            XmlDictionary<short, PositionComponents> dictionary = new XmlDictionary<short, PositionComponents>();
            List<MenuPanel> panels = component.GetObjectsOfType(typeof(MenuPanel)).ConvertAll(b => (MenuPanel)b);

            foreach (MenuPanel mp in panels)
            {
                // Only draggable or rotatable panels get a default entry, so other panels have no
                // stored position.
                if (!mp.enableDragDrop && !mp.exposeRotationOptions)
                    continue;

                PositionComponents positionComponents = new PositionComponents
                {
                    x = mp.x,
                    y = mp.y,
                    xRotate = mp.xRotation,
                    yRotate = mp.yRotation,
                    zRotate = mp.zRotation
                };

                dictionary[mp.panelID] = positionComponents;
            }

            return dictionary;
        }

        /**
         *  this returns a default List of ScriptVariables that map back
         *  to the initial values found from executing the expressions in
         *  the passed in component.
         */
        public static List<ScriptVariable> RetrieveDefaultScriptVariablesForComponent(BaseComponents component)
        {
            List<ScriptVariable> variables = new List<ScriptVariable>();
            List<ExpressionComponent> expressions = component.GetObjectsOfType(typeof(ExpressionComponent)).ConvertAll(e => (ExpressionComponent)e);

            foreach (ExpressionComponent ec in expressions)
            {
                // Compiled before libraryItems is read, and the loop below takes its variables
                // from that list.
                ec.Compile(false);
                List<ExposedLibrary> libraryItems = ec.libraryItems;

                foreach (ExposedLibrary el in libraryItems)
                {
                    if (el.scriptVariable == null)
                        continue;

                    // Adds the ScriptVariable instances themselves, so later edits to the returned
                    // list's items reach the expression's library items.
                    variables.Add(el.scriptVariable);
                }
            }

            return variables;
        }

        /**
         *  this will get a default copy of the component's options - positions and script variables
         *  , mapped back to the component's default values.
         */
        public static ComponentExposedOptions RetrieveDefaultExposedOptionsForComponent(BaseComponents component)
        {
            // uniquePath is not set here; BuildFromComponents fills it in only when it creates new
            // options.
            return new ComponentExposedOptions
            {
                positions = SettingsComponents.RetrieveDefaultPositionCoordinatesForComponent(component),
                variables = SettingsComponents.RetrieveDefaultScriptVariablesForComponent(component)
            };
        }

        /// <summary>
        /// Acts only when the panel has a default entry (drag or rotation enabled) and the
        /// component already has saved options.
        /// </summary>
        public void RestorePositionDefaults(MenuComponents component, short panelId)
        {
            PositionComponents defaultPositions = null;
            ComponentExposedOptions currentOptions = null;
 
            if (RetrieveDefaultPositionCoordinatesForComponent(component).TryGetValue(panelId, out defaultPositions)
                && settingsManager.exposedOptions.TryGetValue(component.GetGuid(), out currentOptions))
            {
                // A panel with only rotation enabled and no saved position is left absent rather
                // than given a new entry; GetPanel must return a panel for this id.
                if (currentOptions.positions.ContainsKey(panelId) || component.GetPanel(panelId).enableDragDrop)
                    currentOptions.positions[panelId] = defaultPositions;
            }
        }

        /// <summary>
        /// Prunes settingsToChange against the reference. For example, stored positions 1, 2 and 5
        /// against reference positions 1 and 2 lose 5 and return true. The return value reflects
        /// position removals only, not variable removals.
        /// </summary>
        public bool RemoveObsoleteOptions(ComponentExposedOptions settingsToChange, ComponentExposedOptions settingsToReference)
        {
            bool changes = false;

            // Keys are gathered first because removing from the dictionary while enumerating Keys
            // would throw.
            List<short> potentiallyObsoleteReferences = new List<short>();

            foreach (short key in settingsToChange.positions.Keys)
            {
                if (!settingsToReference.positions.ContainsKey(key))
                    potentiallyObsoleteReferences.Add(key);
            }

            foreach (short key in potentiallyObsoleteReferences)
            {
                settingsToChange.positions.Remove(key);
                changes = true;
            }

            List<ScriptVariable> potentiallyObsoleteVariables = new List<ScriptVariable>();

            // now check the variables
            foreach (ScriptVariable sc in settingsToChange.variables)
            {
                // A variable counts as obsolete when it has no references, when none of its
                // references is Global-scoped, or when the reference holds an equal variable that
                // is not exposed to the user.
                if (sc.references == null || (!sc.references.Any(v => v.scoping == VariableScope.Global)
                    || settingsToReference.variables.Any(v => v.Equals(sc) && !v.exposeToUser)))
                {
                    potentiallyObsoleteVariables.Add(sc);
                    continue;
                }

                // A variable that survived the scope checks is still removed when no reference
                // variable passes CompareTypes against it.
                if (!settingsToReference.variables.Any(varRef => sc.CompareTypes(varRef)))
                    potentiallyObsoleteVariables.Add(sc);
            }

            foreach(ScriptVariable sc in potentiallyObsoleteVariables)
            {
                settingsToChange.variables.Remove(sc);
                // The variable is also removed from the global registry by name, so every global
                // with that name disappears along with the saved option.
                GlobalScriptVariables.RemoveVariable(sc.variableName);
            }

            return changes;
        }

        /// <summary>
        /// Merges saved and default options for one component and registers its triggers.
        /// skipLoaded stops trigger conditions from being re-added once the menu guid is already in
        /// triggers, and resetDefaults overwrites existing saved positions with the panels' current
        /// values.
        /// </summary>
        public void BuildFromComponents(BaseComponents components, bool skipLoaded = true, bool resetDefaults = false)
        {
            if (components == null)
                return;

            // Computed on every call, which compiles each of the component's expressions again.
            ComponentExposedOptions defaultOptions = SettingsComponents.RetrieveDefaultExposedOptionsForComponent(components);

            ComponentExposedOptions settings;
            
            // A component with no saved entry starts from empty options; uniquePath is set only
            // when order information exists.
            if (!settingsManager.exposedOptions.TryGetValue(components.GetGuid(), out settings))
            {
                settings = new ComponentExposedOptions();

                // The relative form, as ComponentManager.AddComponents compares and stores it.
                if(components.componentInformation != null && components.componentInformation.order != null)
                    settings.uniquePath = Network.Distribution.BuildCorrectInstallLocation(components.componentInformation.order, false);
            }

            // Only globals that list this component are considered; exposed ones are added once,
            // matched by guid.
            foreach(ScriptVariable var in GlobalScriptVariables.variables.Values)
            {
                if (!var.componentReferences.Contains(components))
                    continue;
                
                if(var.exposeToUser)
                {
                    if (settings.variables.Find(v => object.Equals(v.guid, var.guid)) == null)
                        settings.variables.Add(var);
                }

                // Every variable already in settings, not just the one matched above, is linked to
                // the component and receives var's Global-scoped references, with duplicates
                // skipped.
                foreach(ScriptVariable each in settings.variables)
                {
                    if(!each.componentReferences.Contains(components))
                        each.componentReferences.Add(components);

                    foreach (ExposedLibrary el in var.references)
                    {
                        if (el.scoping == VariableScope.Global && !each.references.Contains(el))
                            each.references.Add(el);
                    }
                }
            }

            // Defaults that have at least one Global-scoped reference are added when settings does
            // not already contain them.
            foreach(ScriptVariable sc in defaultOptions.variables)
            {
                if (sc.references == null)
                    continue;

                if (sc.references.Any(v => v.scoping == VariableScope.Global) && !settings.variables.Contains(sc))
                    settings.variables.Add(sc);
            }

            // Runs after the merges, so newly added variables and positions are also checked
            // against the defaults.
            RemoveObsoleteOptions(settings, defaultOptions);

            // Exact type comparison, so subclasses of MenuComponents go to the plugin manager.
            if (components.GetType() == typeof(MenuComponents))
            {
                MenuComponents menu = (MenuComponents)components;

                foreach (MenuPanel mp in menu.panels.Values)
                {
                    // Evaluated again for each panel before that panel's conditions are added;
                    // with skipLoaded true, conditions are added only while no trigger entry lists
                    // the menu guid yet.
                    bool hasTriggers = TriggersContainsGuid(menu.menuManager.guid);

                    if (mp.triggerConditions != null)
                    {
                        foreach (TriggerConditionsManager manager in mp.triggerConditions)
                        {
                            // Input keys are registered for every condition manager regardless of
                            // skipLoaded.
                            AddInputTriggersFromManager(manager, menu.menuManager.guid);

                            if (!hasTriggers || !skipLoaded)
                                AddTriggerConditions(manager, menu.menuManager.guid);
                        }
                    }

                    if (mp.enableDragDrop || mp.exposeRotationOptions)
                    {
                        PositionComponents pc;

                        // An existing saved position is kept as is unless resetDefaults is set; a
                        // panel with no saved position gets one built from its current values.
                        if (settings.positions.TryGetValue(mp.panelID, out pc))
                        {
                            if (resetDefaults)
                            {
                                pc.x = mp.x;
                                pc.y = mp.y;
                                pc.xRotate = mp.xRotation;
                                pc.yRotate = mp.yRotation;
                                pc.zRotate = mp.zRotation;
                            }
                        }
                        else
                        {
                            pc = new PositionComponents
                            {
                                x = mp.x,
                                y = mp.y,
                                xRotate = mp.xRotation,
                                yRotate = mp.yRotation,
                                zRotate = mp.zRotation
                            };
                        }

                        settings.positions[mp.panelID] = pc;
                    }
                    else
                        settings.positions.Remove(mp.panelID);

                    Guid guid = menu.GetGuid();
                    ComponentExposedOptions options;

                    // Written back on every panel pass: the first pass adds settings when the menu
                    // has no entry, and later passes copy the same lists onto that entry. When an
                    // entry already existed, options and settings are the same object.
                    if (settingsManager.exposedOptions.TryGetValue(guid, out options))
                    {
                        options.variables = settings.variables;
                        options.positions = settings.positions;
                    }
                    else
                        settingsManager.exposedOptions.Add(guid, settings);
                }
            }
            else
                GlobalVariables.pluginManager.BuildPluginComponents(components, skipLoaded, resetDefaults);
        }

        /**
         *  this will initialize the Global Script Variables to reflect the initial
         *  setting loaded from file.
         */
        public void SetGlobalScriptVariablesFromExposedOptions()
        {
            // Pushes saved values into the global registry: an existing variable takes the saved
            // value, and a missing one is registered as the saved instance itself. When two
            // components save variables with the same name, the one enumerated last sets the
            // value.
            foreach (ComponentExposedOptions options in settingsManager.exposedOptions.Values)
            {
                foreach(ScriptVariable savedVariable in options.variables)
                {
                    ScriptVariable var = GlobalScriptVariables.GetVariable(savedVariable.variableName);

                    if (var == null)
                    {
                        GlobalScriptVariables.AddVariable(savedVariable.variableName, savedVariable);
                        continue;
                    }

                    var.Value = savedVariable.Value;
                }
            }
        }

        /// <summary>
        /// With no component given, every removeOnShutdown variable is removed; otherwise only
        /// those that reference the component. Names are collected first because the dictionary
        /// cannot change while it is being enumerated.
        /// </summary>
        public void RemoveGlobalScriptVariablesOnShutdown(BaseComponents component = null)
        {
            List<string> variablesToRemove = new List<string>();

            foreach(KeyValuePair<string, ScriptVariable> setting in GlobalScriptVariables.variables)
            {
                if (!setting.Value.removeOnShutdown)
                    continue;

                if (component == null || setting.Value.componentReferences.Contains(component))
                    variablesToRemove.Add(setting.Key);
            }

            foreach(string key in variablesToRemove)
                GlobalScriptVariables.RemoveVariable(key);
        }

        public void AddInputTriggersFromManager(TriggerConditionsManager manager, Guid guid)
        {
            // The helper returns null when the manager has no conditions or expressions, and
            // AddInputTriggers ignores a null list.
            AddInputTriggers(SettingsComponents.InputTriggerFromTriggerConditions(manager.triggerConditions), guid, manager);
        }

        /// <summary>
        /// Registers each key under the component guid, creating an entry when the guid-equal key
        /// is missing and adding the guid only once.
        /// </summary>
        public void AddInputTriggers(List<InputTriggers> triggerList, Guid guid, TriggerConditionsManager manager = null)
        {
            if (triggerList != null)
            {
                foreach (InputTriggers it in triggerList)
                {
                    ComponentTriggerInformation ctf;

                    // A new entry is keyed by an XML clone rather than by it. The clone keeps the
                    // serialized guid, so it stays equal to it, but it drops runtime fields such
                    // as isPressed and the reference properties.
                    if (!settingsManager.keyMap.TryGetValue(it, out ctf))
                    {
                        ctf = new ComponentTriggerInformation { guids = new List<Guid>() };
                        settingsManager.keyMap.Add(it.Clone(), ctf);
                    }

                    // These links are overwritten on every call, so when several managers share
                    // one key, the last one registered is kept.
                    ctf.registeredInputComponentInputRef = it;
                    ctf.registeredTriggersKeyRef = manager;

                    if (!ctf.guids.Contains(guid))
                        ctf.guids.Add(guid);
                }
            }
        }

        /// <summary>
        /// Guids whose component container no longer exists are collected first, because
        /// RemoveComponentKey can delete key map entries, and deleting during this enumeration
        /// would throw. A guid listed under two keys is collected twice, and the two calls clear
        /// both.
        /// </summary>
        public void RemoveUnusedTriggers()
        {
            List<Guid> removalList = new List<Guid>();

            foreach (ComponentTriggerInformation ctf in settingsManager.keyMap.Values)
            {
                if (ctf == null || ctf.guids == null)
                    continue;

                for (int i = 0; i < ctf.guids.Count; i++)
                {
                    if (GlobalVariables.componentManager.GetComponentContainer(ctf.guids[i]) == null)
                        removalList.Add(ctf.guids[i]);
                }
            }

            foreach (Guid guid in removalList)
                RemoveComponentKey(guid);

            // The same pruning is run on the trigger map and on the auto-update map; the two share
            // value objects, so the second pass mostly finds lists that are already pruned.
            CheckForTriggerRemovals(triggers);
            CheckForTriggerRemovals(autoUpdateTriggers);
        }

        /// <summary>
        /// Removes dead guids in place and then drops managers left with none.
        /// </summary>
        void CheckForTriggerRemovals(Dictionary<TriggerConditionsManager, ComponentTriggerInformation> triggersToCheck)
        {
            List<TriggerConditionsManager> removalList = new List<TriggerConditionsManager>();

            foreach (KeyValuePair<TriggerConditionsManager, ComponentTriggerInformation> kvp in triggersToCheck)
            {
                // The index advances only when a guid is kept. For example, with [a, b, c] and b
                // gone: i=0 keeps a, i=1 removes b, leaving [a, c] with i still 1, so c is checked
                // next.
                for (int i = 0; i < kvp.Value.guids.Count; )
                {
                    if (GlobalVariables.componentManager.GetComponentContainer(kvp.Value.guids[i]) == null)
                        kvp.Value.guids.RemoveAt(i);
                    else
                        i++;
                }

                if (kvp.Value.guids.Count == 0)
                    removalList.Add(kvp.Key);
            }

            foreach (TriggerConditionsManager manager in removalList)
                triggersToCheck.Remove(manager);
        }

        /// <summary>
        /// Adds the guid under the manager, creating an entry if needed, and keeps
        /// autoUpdateTriggers matched to the manager's current refresh time: above zero adds the
        /// shared entry, zero or below removes it.
        /// </summary>
        public void AddTriggerConditions(TriggerConditionsManager conditionManager, Guid guid)
        {
            lock (TriggerLock)
            {
                if (conditionManager != null)
                {
                    ComponentTriggerInformation ctf;

                    if (!triggers.TryGetValue(conditionManager, out ctf))
                    {
                        ctf = new ComponentTriggerInformation { guids = new List<Guid>() };
                        triggers.Add(conditionManager, ctf);
                    }

                    if (conditionManager.refreshTimeMs > 0 && !autoUpdateTriggers.ContainsKey(conditionManager))
                        autoUpdateTriggers.Add(conditionManager, ctf);
                    else if (conditionManager.refreshTimeMs <= 0 && autoUpdateTriggers.ContainsKey(conditionManager))
                        autoUpdateTriggers.Remove(conditionManager);

                    if (!ctf.guids.Contains(guid))
                        ctf.guids.Add(guid);
                }
            }
        }

        /**
         *  ExposedLibrary values which point to an InputTrigger need to have a direct link
         *  to the components passed in. This sets that up.
         */
        public static List<InputTriggers> InputTriggerFromTriggerConditions(TriggerConditions conditions)
        {
            // Returns null when there are no conditions or expressions, which is different from an
            // empty list when no item matches.
            if (conditions != null && conditions.expressions != null)
            {
                List<InputTriggers> inKeys = new List<InputTriggers>();

                foreach (ExposedLibrary item in conditions.expressions.libraryItems)
                {
                    // Picks items that are not local-scoped and whose variable value has the exact
                    // type InputTriggers; a trigger already collected (guid equality) is skipped.
                    if (item.scoping != VariableScope.Local && item.scriptVariable != null 
                        && item.scriptVariable.Value != null && item.scriptVariable.Value.GetType() == typeof(InputTriggers) 
                        && !inKeys.Contains((InputTriggers)item.scriptVariable.Value))
                    {
                        InputTriggers inputTriggers = (InputTriggers)item.scriptVariable.Value;

                        // Mutates the variable's own InputTriggers so it points back to these
                        // conditions and to the variable that holds it.
                        inputTriggers.triggerConditionRef = conditions;
                        inputTriggers.variableRef = item.scriptVariable;

                        inKeys.Add(inputTriggers);
                    }
                }

                return inKeys;
            }

            return null;
        }

        /// <summary>
        /// For each key: a press after release sets isPressed and stateChange and updates the
        /// components; a held key clears stateChange and calls SetOriginalComponentValues; a
        /// release clears isPressed, sets stateChange and updates again; an idle key behaves like a
        /// held one. Entries with a null value go to UpdateNonComponentKeys with the pressed flag
        /// instead.
        /// </summary>
        public void CheckKeyState(Core corePtr)
        {
            if (settingsManager != null)
            {
                // check key input presses
                foreach (KeyValuePair<InputTriggers, ComponentTriggerInformation> kvp in settingsManager.keyMap)
                {
                    // Keys.None is never tested, so a trigger without a key stays idle.
                    if (kvp.Key.key != Keys.None && Input.IsKeyPressed(kvp.Key.key))
                    {
                        if (!kvp.Key.isPressed)
                        {
                            kvp.Key.isPressed = true;
                            kvp.Key.stateChange = true;

                            if (kvp.Value != null)
                                corePtr.UpdateComponentsFromInputTrigger(kvp.Value);
                            else
                                corePtr.UpdateNonComponentKeys(kvp.Key, true);
                        }
                        else
                        {
                            kvp.Key.stateChange = false;

                            if (kvp.Value != null)
                                kvp.Value.SetOriginalComponentValues();
                        }
                    }
                    else if (kvp.Key.isPressed)
                    {
                        kvp.Key.isPressed = false;
                        kvp.Key.stateChange = true;

                        if (kvp.Value != null)
                            corePtr.UpdateComponentsFromInputTrigger(kvp.Value);
                        else
                            corePtr.UpdateNonComponentKeys(kvp.Key, false);
                    }
                    else
                    {
                        kvp.Key.stateChange = false;

                        if (kvp.Value != null)
                            kvp.Value.SetOriginalComponentValues();
                    }
                }

                // Escape deactivates the component returned by GetCursor when it is active.
                if (Input.IsEscapePressed())
                {
                    BaseComponents component = GlobalVariables.componentManager.GetCursor();

                    if (component != null && component.IsActive())
                        component.Deactivate();
                }
            }
        }

        /// <summary>
        /// Evaluates every condition manager in parallel: each gets an analysis and an unsignaled
        /// event and is queued on the thread pool with its index as state. Components are changed
        /// only after all results are in, on the calling thread.
        /// </summary>
        public void CheckComponentTriggers(StatTracker statTracker, Guinan guinan, D3DXInterface d3d, Dictionary<TriggerConditionsManager, ComponentTriggerInformation> triggers)
        {
            TriggerConditionAnalysis[] tcas = new TriggerConditionAnalysis[triggers.Count];
            System.Threading.ManualResetEvent[] wh = new System.Threading.ManualResetEvent[triggers.Count];
            KeyValuePair<TriggerConditionsManager, ComponentTriggerInformation>[] kvp = 
                    new KeyValuePair<TriggerConditionsManager, ComponentTriggerInformation>[GlobalVariables.componentSettings.triggers.Count];

            int count = 0;

            foreach(KeyValuePair<TriggerConditionsManager, ComponentTriggerInformation> keyPair in triggers)
            {
                tcas[count] = new TriggerConditionAnalysis();
                wh[count] = new System.Threading.ManualResetEvent(false);
                kvp[count] = keyPair;
                tcas[count].CheckTriggerConditionsAsync(keyPair.Key, keyPair.Key, statTracker, guinan, wh[count]);
                System.Threading.ThreadPool.UnsafeQueueUserWorkItem(new System.Threading.WaitCallback(tcas[count].ThreadPoolCallback), count++);
            }

            // Blocks until every queued callback has signaled, so every result is final before the
            // loop below reads it.
            foreach (var item in wh)
            {
                item.WaitOne();
                item.Dispose();
            }

            // Managers that are neither Activate nor Deactivate do nothing, and guids whose
            // component cannot be found are skipped.
            for (count = 0; count < tcas.Length; count++)
            {
                if (tcas[count].result)
                {
                    foreach (Guid guid in kvp[count].Value.guids)
                    {
                        BaseComponents comp = GlobalVariables.componentManager.GetComponent(guid);

                        if (comp == null)
                            continue;

                        if (kvp[count].Key.triggerType == TriggerType.Activate)
                            comp.Activate(d3d, statTracker, guinan);
                        else if (kvp[count].Key.triggerType == TriggerType.Deactivate)
                            comp.Deactivate();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reports a modal edit style to the property grid; no value editing is overridden here.
    /// </summary>
    public class DictionaryEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
    }

    /// <summary>
    /// Equality and hashing use only guid. The XmlIgnore properties hold runtime press state and
    /// back-references, so saved files and Clone keep only guid, key, pressType and name.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class InputTriggers
    {
        /// <summary>
        /// Each new trigger gets a fresh guid, so two default-built triggers are never equal.
        /// </summary>
        public InputTriggers()
        {
            key = Keys.None;
            pressType = InputPressType.Toggle;

            guid = Guid.NewGuid();
        }

        /// <summary>
        /// If the string does not parse, guid keeps its default value; key and pressType are not
        /// set by this constructor.
        /// </summary>
        public InputTriggers(string guidStr)
        {
            Guid newGuid;

            if (Guid.TryParse(guidStr, out newGuid))
                guid = newGuid;
        }

        /// <summary>
        /// Requires the exact type, so a subclass instance never equals an InputTriggers.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj.GetType() != typeof(InputTriggers))
                return false;

            InputTriggers it = (InputTriggers)obj;

            return Equals(guid, it.guid);
        }

        public override int GetHashCode()
        {
            return guid.GetHashCode();
        }

        public override string ToString()
        {
            return key.ToString();
        }

        /// <summary>
        /// Round-trips through XML, so the copy has the same guid (and therefore compares equal)
        /// but none of the ignored runtime fields.
        /// </summary>
        public InputTriggers Clone()
        {
            return XMLConversion.FromXML<InputTriggers>(XMLConversion.ToXML(this));
        }

        [XmlIgnore]
        [Browsable(false)]
        public bool isPressed { get; set; }

        [XmlIgnore]
        [Browsable(false)]
        public bool stateChange { get; set; }

        [Browsable(false)]
        public Guid guid { get; set; }

        [Description("The key which needs to be pressed. Supports modifier keys.")]
        public Keys key { get; set; }

        [Description("Toggle is press once to activate / deactivate. PressHold requires a constant press for activation.")]
        public InputPressType pressType { get; set; }

        [Description("This name will display in the key map options.")]
        public string name { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public TriggerConditions triggerConditionRef { get; set; } = null;

        [Browsable(false)]
        [XmlIgnore]
        public ScriptVariable variableRef { get; set; } = null;

        [Browsable(false)]
        [XmlIgnore]
        public object parent { get; set; } = null;
    }

    /// <summary>
    /// Equality and hashing come from the expressions object alone.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class TriggerConditions
    {
        public TriggerConditions()
        {
            expressions = new ExpressionComponent();
        }

        public override bool Equals(object obj)
        {
            if (obj.GetType() != typeof(TriggerConditions))
                return false;

            TriggerConditions tc = (TriggerConditions)obj;

            return tc.expressions.Equals(expressions);
        }

        public override int GetHashCode()
        {
            return expressions.GetHashCode();
        }

        [Editor(typeof(ExpressionEditor), typeof(UITypeEditor))]
        public ExpressionComponent expressions { get; set; }

        /// <summary>
        /// A runtime back-reference that is not saved, so it must be set again after loading.
        /// </summary>
        [XmlIgnore]
        public TriggerConditionsManager triggerConditionsManagerRef;

        public override string ToString()
        {
            return expressions.ToString();
        }

        /// <summary>
        /// Not serialized; each instance starts with its own new bindings object.
        /// </summary>
        [XmlIgnore]
        public BindingCoreClasses boundClasses = new BindingCoreClasses();
    }
}
