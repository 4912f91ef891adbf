#define USELOCKS

using Microsoft.CSharp.RuntimeBinder;
using Neo.IronLua;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;

namespace FenviDex
{
    [Serializable]
    public class MenuComponents : BaseComponents
    {
        [Serializable]
        public class MenuManager
        {
            public BindingList<MenuElement> menuElementList { get; set; }
            public Guid guid { get; set; }

            public ComponentInformation componentInfo { get; set; }
            public XmlDictionary<string, FileData> dataCache { get; set; }
        };
#if USELOCKS
        [XmlIgnore()]
        private Object m_syncedLock = new Object();
#endif
        public List<PanelMessage> pipeMessages = new List<PanelMessage>();

        public Dictionary<short, MenuPanel> panels = new Dictionary<short, MenuPanel>();
        public Dictionary<short, List<Object>> panelComponents = new Dictionary<short, List<Object>>();
        public short menuID;

        private D3DXInterface m_d3dPtr;
        [XmlIgnore()]
        private bool m_requireReload = false;

        [XmlIgnore()]
        public bool setHiddenDefault = false;

        public MenuManager menuManager { get; set; }

        /* The ReloadOnNextActivate flag is used when the user updates the script or file  content for a preset. Under normal circumstances, calling this flag is unneeded because
         * the game natively handles loading and unloading menus. However, some presets use XML data or Lua scripts to load for the entire session. Caching all of the pipe data
         * also makes for faster API loads and saves memory. Since broadcast messages are processed on a parallel thread seperate from the main game threads, we have a window of
         * time between when the componentSettings/componentManager is updated and the message has been sent. If the user happens to reload that preset right then, the data would
         * be outdated. Updates to a given preset are propagated to the specific presets that may use the same GUID. While we could argue this may result in less effecient code on
         * some presets, unless we're dealing with hundreds of presets updating frequently, chance are this isn't the case.
         * 
         * An alternative implementation would be to keep an independent copy of the preset, opposed to the singleton. This would provide pros and cons. Currently, the FileContent
         * and interface scripts are singletons. The pros of seperating the objects would allow direct changes to the script and having a seperate manager for keeping track of
         * the presets. However, the cons far outweight this approach. Most notably, every preset would require more memory. Libraries may impliment their own scripting to manage
         * these changes, but the API would be constantly updated. The underlying data management and scripting language would also need to shift.
         * 
         * The upshot is presets that require real-time updates may just need to toggle on the ReloadOnNextActivate when their content changes. In most cases, including the
         * RT interface, this shouldnt matter as the user is informed they need to reload or restart the game for the changes to take effect. It's only when the loading behavior
         * changes that we have to worry about this. */
        public void ReloadOnNextActivate()
        {
            m_requireReload = true;
        }

        /* Some presets may take a while to create all of the pipe messages. Hooking could potentially call the respective detour methods prior to the pipe being initialized.
         * By setting setHiddenDefault, we're ensuring the panels will not be shown to the user if they were not intended to be shown yet. */
        public void CreateNew()
        {
            pipeMessages.Clear();
            if(menuManager != null)
            {
                menuManager.menuElementList.Clear();
                menuManager.guid = Guid.Empty;
            }
        }

        public override Guid GetGuid()
        {
            return menuManager.guid;
        }

        public override void ClearAllData()
        {
            base.ClearAllData();
            menuManager = null;
        }

        public MenuPanel GetPanel(short id)
        {
            MenuPanel panel;
            if(panels.TryGetValue(id, out panel))
            {
                return panel;
            }
            return null;
        }

        public override void BindClassInstances(StatTracker statTracker, Guinan guinan)
        {
            base.BindClassInstances(statTracker, guinan);
            if (menuManager != null)
            {
                foreach (MenuElement item in menuManager.menuElementList)
                {
                    item.dataCache = menuManager.dataCache;
                    if (item.content != null)
                    {
                        foreach (var content in item.content)
                        {
                            if (content.libraryItem != null)
                            {
                                content.boundClasses.guinan = guinan;
                                content.boundClasses.statTracker = statTracker;
                            }
                            if (content.dynamicColor != null)
                            {
                                content.dynamicColor.bindingClasses.guinan = guinan;
                                content.dynamicColor.bindingClasses.statTracker = statTracker;
                            }
                            if (content.dynamicFont != null)
                            {
                                content.dynamicFont.bindingClasses.guinan = guinan;
                                content.dynamicFont.bindingClasses.statTracker = statTracker;
                            }
                        }
                        /* Note: It would be possible to add TargetAcquired dynamicDataMembers to each MenuElements's dynamicDataMembers list (or any class that implementes
                         * IDynamicDataHost). This means that we wouldn't need to handle updating the values from within the UpdateTA method except for the ones manually added.
                         * We would however still need to handle a few edge-cases and values that dont have a target (such as all the map data). GetTargetDisplayInfo also sets
                         * helper variables that aren't normally captured by the LibraryAPI but the BaseDisplay type class * uses (this is useful for code organization when
                         * calculations are expensive - for the most part this time can be circumnavigated by using the BaseDisplay LibraryItem instead of its derived classes).
                         * 
                         * Another option would be to abstractly calculate the display statistics the same way and then handle the binding inside of the MenuElement class
                         * (we wouldn't need to worry about adding/removing them to the dynamicDataMembers list but that isn't too terribly hard). However, the BaseDisplay type
                         * classes also cache their values. This allows us to do the same operation twice and is handled by our stat caching type code. */
            
                        /* Binding local with the statTracker/guinan is important for editing the component. */
                        if (item.GetType() == typeof(MenuWindow) || item.GetType().IsSubclassOf(typeof(MenuWindow)))
                        {
                            MenuWindow window = (MenuWindow)item;
                            /* ATTENTION: Don't bother calculating dynamic images unless images has actual list values. The images array is initialized with empty objects.
                             * This is an absurd amount of boilerplate work to have to do every script tick.
                             * 
                             * POSSIBILITY: Scripts that have size parameters do not need to do this either unless the expression value does not evaluate to a double or int. These
                             * don't add too much overhead since they don't do any array generating or explicit pipe loads. */
                            if (window.dynamicImages != null && window.dynamicImages.images != null)
                            {
                                window.dynamicImages.bindingClasses.guinan = guinan;
                                window.dynamicImages.bindingClasses.statTracker = statTracker;
                            }
                        }
                    }
                }
            }
        }

        public override bool Activate(D3DXInterface d3d, StatTracker statTracker, Guinan guinan, bool fullReset = false)
        {
            m_d3dPtr = d3d;
            //We did not deactivate this prior or we're calling this method right after setting visibility. Either way, this method should set the hidden flags
            bool isActivated = m_activated;
            // The connection is tested first, so a menu that cannot be sent is not marked active.
            if (!GlobalVariables.gameConnected || !base.Activate(d3d, statTracker, guinan, fullReset))
            {
                return false;
            }
            Stopwatch timer = new Stopwatch();
            timer.Start();
            BindClassInstances(statTracker, guinan);
            RunCallback("onActivate");
            CreatePipeMessage(statTracker, guinan, fullReset || m_requireReload);
            //Failed to send pipe message
            if (!d3d.ShowMenu(this))
            {
                //Menu will load back with default positions, this could mean trying to render them all at once. However, they should then be cached which resolves any errors that might occur.
                CreatePipeMessage(statTracker, guinan, true);
                m_requireReload = !d3d.ShowMenu(this);
            }
            else
            {
                m_requireReload = false;
            }
            /* Once the message is properly sent, it can become visible.
             * 
             * * Activate should only be hidden from view if the variables is only set prior to the first initialization
             * * When the preset needs to reload, we shouldn't follow the hidden by default. */
            if (setHiddenDefault && !isActivated)
            {
                m_activated = false;
                if (!m_requireReload)
                {
                    setHiddenDefault = false;
                }
            }
            timer.Stop();
            if (GlobalVariables.scriptConsole && menuManager.componentInfo != null && menuManager.componentInfo.name != null)
                ExpressionComponent.DisplayDebug(menuManager.componentInfo.name + " Activate time: " + timer.ElapsedMilliseconds.ToString(), default(ExpressionComponent.Evaluation), null, Color.Blue);
            BaseComponents cursor = GlobalVariables.componentManager.GetCursor();
            if (cursor != null)
            {
                Guid guid = cursor.GetGuid();
                if (guid == GetGuid())
                {
                    ActivateCallback(guid);
                }
            }

            return true;
        }

        public override void Deactivate(bool destroy = false)
        {
            //Don't really want to deactivate until we know the message was sent though
            base.Deactivate(destroy);
            RunCallback("onDeactivate");
            // We didn't fail to initialize and we're not being destroyed. This is validated within our codebase but plugins may not do so (assuming they exist!).
            if (m_d3dPtr != null)
            {
                CreateShutdownPipeMessage(destroy);
                m_d3dPtr.ShowMenu(this);
            }
            BaseComponents cursor = GlobalVariables.componentManager.GetCursor();
            if (cursor != null)
            {
                Guid guid = cursor.GetGuid();
                if (guid == GetGuid())
                {
                    DeactivateCallback(guid);
                }
            }
            /* POSSIBILITY: If calling Activate within the onLoad callbacks of the panels, this callback would then be called after exiting. An event or flags would need to
             * be set so the callback knows whether or not a completely new activation overrode the deactivation or not. */
            RunCallback("onPostDeactivate");

        }

        public virtual void ActivateCallback(System.Guid cursorGuid)
        {
            List<ManualResetEvent> events = new List<ManualResetEvent>();
            Core core = RecursionMain.GetCore();
            //Run priority elements
            foreach (ComponentManager.ComponentContainer container in GlobalVariables.componentManager.components.Values)
            {
                if (container.Component.GetType() == typeof(MenuComponents) && container.Component.GetGuid() != cursorGuid)
                {
                    foreach (MenuElement element in ((MenuComponents)container.Component).menuManager.menuElementList)
                    {
                        if (element.programCallbacks != null && element.programCallbacks.onInterfaceActivate != null && !String.IsNullOrEmpty(element.programCallbacks.onInterfaceActivate.expression))
                        {
                            ManualResetEvent callbackLock = new ManualResetEvent(false);
                            events.Add(callbackLock);
                            element.programCallbacks.onInterfaceActivate.AsyncScript(core.GetStatTracker(), core.GetGuinan(), callbackLock, element);
                            ThreadPool.UnsafeQueueUserWorkItem(element.programCallbacks.onInterfaceActivate.ThreadPoolCallback, null);
                        }
                    }
                }
            }
            foreach (ManualResetEvent ev in events)
            {
                if (ev != null)
                {
                    ev.WaitOne();
                    ev.Dispose();
                }
            }
        }
        public virtual void DeactivateCallback(System.Guid cursorGuid)
        {
            List<ManualResetEvent> events = new List<ManualResetEvent>();
            Core core = RecursionMain.GetCore();
            foreach (ComponentManager.ComponentContainer container in GlobalVariables.componentManager.components.Values)
            {
                if (container.Component.GetType() == typeof(MenuComponents) && container.Component.GetGuid() != cursorGuid)
                {
                    foreach (MenuElement element in ((MenuComponents)container.Component).menuManager.menuElementList)
                    {
                        if (element.programCallbacks != null && element.programCallbacks.onInterfaceExit != null && !String.IsNullOrEmpty(element.programCallbacks.onInterfaceExit.expression))
                        {
                            ManualResetEvent callbackLock = new ManualResetEvent(false);
                            events.Add(callbackLock);
                            element.programCallbacks.onInterfaceExit.AsyncScript(core.GetStatTracker(), core.GetGuinan(), callbackLock, element);
                            ThreadPool.UnsafeQueueUserWorkItem(element.programCallbacks.onInterfaceExit.ThreadPoolCallback, null);
                        }
                    }
                }
            }
            foreach (ManualResetEvent ev in events)
            {
                if (ev != null)
                {
                    ev.WaitOne();
                    ev.Dispose();
                }
            }

            
        }

        public override void RunCallback(String callbackProperty, object metaData = null)
        {
            base.RunCallback(callbackProperty, metaData);
            /* Don't clear items until after we have waited for all of them to finish */
            List<ManualResetEvent> events = new List<ManualResetEvent>();
            Core core = RecursionMain.GetCore();
            foreach (ComponentManager.ComponentContainer container in GlobalVariables.componentManager.components.Values)
            {
                if (container.Component == this)
                {
                    foreach (MenuElement element in ((MenuComponents)container.Component).menuManager.menuElementList)
                    {
                        if (element.programCallbacks != null)
                        {
                            object value = element.programCallbacks.GetType().GetProperty(callbackProperty).GetValue(element.programCallbacks);
                            if (value != null)
                            {
                                ExpressionComponent expression = (ExpressionComponent)value;
                                if (!String.IsNullOrEmpty(expression.expression))
                                {
                                    ManualResetEvent callbackLock = new ManualResetEvent(false);
                                    events.Add(callbackLock);
                                    expression.AsyncScript(core.GetStatTracker(), core.GetGuinan(), callbackLock, element, metaData);
                                    ThreadPool.UnsafeQueueUserWorkItem(expression.ThreadPoolCallback, null);
                                }
                            }
                        }
                    }
                }
            }
            foreach (ManualResetEvent ev in events)
            {
                if (ev != null)
                {
                    ev.WaitOne();
                    ev.Dispose();
                }
            }
        }

        public override bool Assemble(String xmlFilePath = null)
        {
            if (xmlFilePath != null)
            {
                ClearAllData();
                menuManager = LoadFromFile<MenuManager>(xmlFilePath);
            }

            if (menuManager == null)
            {
                RestoreDefaults();
            }

            bool result = menuManager != null;
            InitializeOnNull();
            componentInformation = menuManager.componentInfo;
            LinkGameStateComponents(GlobalVariables.gameState);
            /* ATTENTION: Do not call BindClassInstances for calling the scripts. BindClassInstances will parse and scan through basically the entire script
             * which results in our overhead! This results in files loading in 15+ ms vs. ~1-2 ms. This nearly nine (9x) time improvement isn't worth handling the
             * MethodGroups transition. */
            RunInitializationScripts();
            BuildReferences();
            CalculateMenuID();
            base.Assemble();
            //Menu should always require reloading from file
            m_requireReload = true;
            return result;
        }

        /* Note that during assemble the MenuElements can not be serialized via binary
         * due to an unknown null reference exception. To save on computing/memory
         * overhead assemble should only be called once when possible, with outputs
         * differing depending on if they are from a PAK or file. However, this requires
         * outtside handling of BindClassInstances to create the object instances. */
        protected void RunInitializationScripts()
        {
            foreach (MenuElement element in new List<MenuElement>(menuManager.menuElementList))
            {
                Core core = RecursionMain.GetCore();
                if (element.initializationScript != null)
                {
                    element.parent = this;
                    element.initializationScript.EvaluateExpression(core.GetStatTracker(), core.GetGuinan(), element);
                }
                /* POSSIBILITY: Should we consider checking the main script and callbacks?
                 * I'm not sure who'd ever put anything there, but implementations would theory-
                 * craft add in that outside forces would be ok. */
            }
                    
        }

        /*****************
         *  PAK BINARIES *
         *****************
         * For an outline of how PAK file loading works in general see the MenuFileContent class. This class is largely the same in format, however 
         * there are a few minor differences.
         * 
         * 1. Rather than standard file content, interaction with the data cache must occur. This requires initiating the binary file as well as 
         *    initiating the data cache itself. As with a normal data cache, it may or may not be required that the user actually packages up
         *    all of the files, it could just as easily package up one or two.
         *    
         *    Dynamic item lookups should occur through the MenuComponents class so that they have some way to lookup/render these from the PAK file.
         * 
         * 2. In ComponentData, there is a new location, MenuData Menu = new MenuData(); Reusing the data structure used by the files means that it
         *    will load and/or save any unnessecary files (that are part of MenuFileData). These can (and should) be ignored for the time being.
         * 
         * Note that BitmapData may be incredibly useful for FileManager::SerializeObjectToBinaryFile. Some categories contain byte[][] data, which
         * may need to be stored within their own file rather than inside the overall structure. With the amount of data we are expecting this could
         * be an issue. See FileManager for more information.
         * 
         * In regards to actual loading the files, the ManualLoadData inside of FileManager is completely abstract and separate from the main class.
         * Therefore, we can try to load a MenuFileContent from an XML file or a MenuFileContent PAK file, and we should still end up with the same
         * primary structure. The component itself handles finding where the files are located. Therefore, there isn't much changing in regards to how these methods are
         * actually implimented. */

        public override void CreatePAKFile(string filePath)
        {
            if (filePath != null)
            {
                PAKFormat pak = BeginPAKCreation();
                object tmp = CopyObjectToPAKFormat<MenuManager>(ref pak, menuManager);
                BuildComponentData(ref tmp);
                pak.objects.Add(componentData);
                FileManager.SerializeObjectToBinaryFile(pak, filePath);
                EndPAKCreation();
            }
        }

        public override PAKFormat LoadFromPAKFile(string fileName)
        {
            PAKFormat file = base.LoadFromPAKFile(fileName);
            if (file != null)
            {
                /* ATTENTION: Do not wait until actual use to transpose  these from the standard format.
                 * Doing so violates the goal of loading all content on one thread and losing the value
                 * of PAK. FileContents and MenuFileContents have certain elements that must happen on
                 * the main game thread (all of them could occur on the render thread, but they cannot
                 * occur on this thread. */
                BaseComponents.ExtractObjectFromPAK(file, out MenuManager tmp);
                menuManager = tmp;
                menuManager.componentInfo = componentInformation;
                BaseComponents.ExtractObjectFromPAK(file, out XmlDictionary<string, ComponentData> container);
                componentData = container;
            }
            return file;
        }

        public override PAKFormat LoadFromPAKFile(byte[] bytes)
        {
            PAKFormat file = base.LoadFromPAKFile(bytes);
            if(file != null)
            {
                /* ATTENTION: Do not wait until actual use to transpose  these from the standard format.
                 * Doing so violates the goal of loading all content on one thread and losing the value
                 * of PAK. FileContents and MenuFileContents have certain elements that must happen on
                 * the main game thread (all of them could occur on the render thread, but they cannot
                 * occur on this thread. */
                BaseComponents.ExtractObjectFromPAK(file, out MenuManager tmp);
                menuManager = tmp;
                menuManager.componentInfo = componentInformation;
                BaseComponents.ExtractObjectFromPAK(file, out XmlDictionary<string, ComponentData> container);
                componentData = container;
            }
            return file;
        }

		public override void BuildComponentData(ref object container, bool setContainerValues = true)
        {
            if (container.GetType() == typeof(MenuManager))
            {
                MenuManager manager = (MenuManager)container;
                foreach (var item in manager.dataCache)
                {
                    string file = item.Value.fileName;
                    AddComponentDataFromFile(ref file, setContainerValues, typeof(byte), item.Key);
                    item.Value.fileName = file;
                }
                foreach (MenuElement element in manager.menuElementList)
                {
                    Type type = element.GetType();
                    if (type == typeof(MenuWindow) || type.IsSubclassOf(typeof(MenuWindow)))
                    {
                        MenuWindow window = (MenuWindow)element;
                        String file = window.bitmap;
                        AddComponentDataFromFile(ref file, setContainerValues, typeof(Bitmap));
                        window.bitmap = file;
                        if (window.dynamicImages != null && window.dynamicImages.images != null)
                        {
                            foreach (MenuDynamicImage img in window.dynamicImages.images)
                            {
                                if (img.staticObject != null)
                                {
                                    file = (String)img.staticObject;
                                    AddComponentDataFromFile(ref file, setContainerValues, typeof(Bitmap));
                                    img.staticObject = file;
                                }
                            }
                        }
                        if (type == typeof(MenuButton))
                        {
                            MenuButton button = (MenuButton)element;
                            file = button.pressedBitmap;
                            AddComponentDataFromFile(ref file, setContainerValues, typeof(Bitmap));
                            button.pressedBitmap = file;
                        }
                    }
                }
            }
        }

        public void PressButton(short panelID, String controlName, bool pressed, D3DXInterface d3d = null)
        {
            m_d3dPtr = d3d == null ? m_d3dPtr : d3d;
            InMessageFlags flags = InMessageFlags.NONE;
            if(pressed)
            {
                flags |= InMessageFlags.BUTTON_STATE_PRESSED;
            }
            else
            {
                flags |= InMessageFlags.BUTTON_STATE_UNPRESSED;
            }
            SendControlMessage(panelID, controlName, (int)OutMessageType.BUTTON_PRESS, flags);
        }

        public void SendControlMessage(short panelID, String controlName, int type, InMessageFlags flags = InMessageFlags.NONE)
        {
            InMessage message = new InMessage();
            message.menuID = menuID;
            message.panelID = panelID;
            message.type = type;
            message.controlName = controlName;
            message.flags = flags;
            if (m_d3dPtr != null)
            {
                NamedPipe host = m_d3dPtr.GetHost();
                if (host != null)
                {
                    host.SendMessage(message, true);
                }
            }
        }

        public virtual void CalculateMenuID()
        {
            short id = (short)GetOrderLoaded();
            if(ContainsCursor())
            {
                id += 1000;
            }
            menuID = id;
        }

        public bool ContainsCursor()
        {
            foreach(MenuPanel panel in panels.Values)
            {
                if(panel.isCursor)
                {
                    return true;
                }
            }
            return false;
        }

        public Object LoadImageFromDataCache(String key)
        {
            return LoadObjectFromDataCache(key, typeof(Bitmap));
        }

        public Object LoadSoundFromDataCache(String key)
        {
            return LoadObjectFromDataCache(key, typeof(byte));
        }

        private Object LoadObjectFromDataCache(String key, Type type)
        {
            FileData data;
            if(menuManager.dataCache.TryGetValue(key, out data))
            {
                return FileManager.LoadObject(data.fileName, componentData, false, false, type);
            }
            return null;
        }

        public override void InitializeOnNull()
        {
            if (menuManager == null)
            {
                menuManager = new MenuManager();
            }
            if (menuManager.menuElementList == null)
            {
                menuManager.menuElementList = new BindingList<MenuElement>();
            }
            if (menuManager.dataCache == null)
            {
                menuManager.dataCache = new XmlDictionary<string, FileData>();
            }
            base.InitializeOnNull();
        }

        public void SortByZ()
        {
            menuManager.menuElementList = new BindingList<MenuElement>(menuManager.menuElementList.OrderBy(a => a.z).ToList());
        }

        public override bool SaveToFile(string filePath = null)
        {
            menuManager.componentInfo = componentInformation;
            return base.SaveToFile<MenuManager>(menuManager, filePath);
        }

        public void SyncAllExposedPositions()
        {
            foreach(MenuPanel panel in panels.Values)
            {
                SyncExposedPositions(panel);
            }
        }

        public void SyncExposedPositions(MenuPanel panel)
        {
#if USELOCKS
            lock (m_syncedLock)
#endif
            {
                if (panel != null)
                {
                    GlobalVariables.componentSettings.RestorePositionDefaults(this, panel.panelID);
                }
            }
        }

        public override void Refresh()
        {
            if (IsActive())
            {
                Activate(m_d3dPtr, m_statTracker, m_guinan, true);
            }
            else
            {
                //Not required for the interface to be loaded, so just set that it needs reloaded.
                ReloadOnNextActivate();
            }
        }

        /* This could be implemented to create new positional/colors/widths etc. when selecting the HUD option preset from inside of RT */
        public void RestoreDefaults(D3DX_CONST? preset)
        {
            
        }

        public void BuildReferences()
        {
            panels.Clear();
            panelComponents.Clear();
            if (menuManager != null)
            {
                foreach (MenuElement item in menuManager.menuElementList)
                {
                    item.parent = this;
                    Type type = item.GetType();
                    if (type == typeof(MenuPanel))
                    {
                        MenuPanel tmpPanel = (MenuPanel)item;
                        if (tmpPanel.triggerConditions != null)
                        {
                            foreach (TriggerConditionsManager cond in tmpPanel.triggerConditions)
                            {
                                cond.parent = tmpPanel;
                            }
                        }
                        panels[item.panelID] = tmpPanel;
                    }
                    else if (type == typeof(MenuWindow) || type.IsSubclassOf(typeof(MenuWindow)))
                    {
                        if (((MenuWindow)item).content != null)
                        {
                            foreach (MenuElement.MenuItem content in ((MenuWindow)item).content)
                            {
                                content.parent = item;
                            }
                        }
                        List<Object> windows;
                        if (!panelComponents.TryGetValue(item.panelID, out windows))
                        {
                            windows = new List<Object>();
                        }
                        windows.Add(item);
                        panelComponents[item.panelID] = windows;
                    }
                }
            }
        }

        public virtual void CreateShutdownPipeMessage(bool destroy = false)
        {
            pipeMessages.Clear();
            foreach(var pair in panels)
            {
                PanelMessage message = (PanelMessage)pair.Value.ToPipeMessage(menuID, pair.Key);
                if(destroy)
                {
                    message.type = (int)OutMessageType.PANEL_RESET;
                }
                else
                {
                    message.type = pair.Value.keepInMemory ? (int)OutMessageType.PANEL_HIDE : (int)OutMessageType.PANEL_RESET;
                }
                pipeMessages.Add(message);
            }
        }

        /* ATTENTION: This next batch of functions is fairly messy. For the sake of multiple panels/components, each panel needs its own pipe message. The current
         * implementation focuses on sending this pipe as soon as it is known to be loaded. It will also multithread much of the execution for expressional values.
         * 
         * This makes for a few messy variables, as a GOTO couldn't be used with many of the locks running. In a later version, the structure of the for loops should
         * change or the ExpressionComponents should have their delgates stored somewhere. There is a scenario where the expression does not change from when
         * original loaded, however we dont have any way of keeping these (since we cannot store their delgates in the object) other than storing them on a variable
         * in the BaseComponent subclass. */
        public void CreateAndSendPanelMessage(MenuPanel panel, bool fullReset = false, ComponentExposedOptions options = null)
        {
            PanelMessage actualMessage = CreatePanelPipeMessage(panel, m_statTracker, m_guinan, ref fullReset, options);
            SendPanelMessage(actualMessage);
        }

        public void CreateAndUpdatePanelMessage(MenuPanel panel, bool fullReset = false, ComponentExposedOptions options = null)
        {
            pipeMessages.RemoveAll(o => o.panelID == panel.panelID);
            pipeMessages.Add(CreatePanelPipeMessage(panel, m_statTracker, m_guinan, ref fullReset, options));
        }

        public PanelMessage CreatePanelPipeMessage(MenuPanel panel, StatTracker statTracker, Guinan guinan, ref bool fullReset, ComponentExposedOptions options = null)
        {
            PanelMessage actualMessage = (PanelMessage)panel.ToPipeMessage(menuID, panel.panelID);
            PositionComponents exposedPosition = null;
            if (options != null && options.positions.TryGetValue(panel.panelID, out exposedPosition))
            {
                actualMessage.x = exposedPosition.x;
                actualMessage.y = exposedPosition.y;
            }
            if (fullReset || !panel.keepInMemory)
            {
                actualMessage.flags |= PanelFlags.FULL_RESET;
                fullReset = true;
            }
            if (setHiddenDefault && (actualMessage.flags & PanelFlags.DEFAULT_HIDDEN) != PanelFlags.DEFAULT_HIDDEN)
            {
                actualMessage.flags |= PanelFlags.DEFAULT_HIDDEN;
            }
            /* Sometimes, additional threads need their start variables updated prior to continuing.
             * A good example of this is the StatTracker, where we need to update the starting duration
             * in order for the statistics to be propagated. */
            List<object> windows;
            lock (panel)
            {
                if (panel.PipeMessageGenerating)
                    return actualMessage;
                panel.PipeMessageGenerating = true;
            }
            List<Object> convertedObjects = new List<object>();
            if (panelComponents.TryGetValue(panel.panelID, out windows))
            {
                /* Tell the PC system now so that while we wait for checks to clear we're telling what's visible. Using C# Task system because the thread pools
                 * will cache when they are opened, allowing for a REALLY long delay the first time this is pushed here. The C# pool doesn't have this issue and can
                 * run late while the thread is being instantiated. We also want to NOT reuse this thread. There is a chance that the thread can still be sleeping
                 * waiting for the arrays to populate, but we're still waiting on those locks at the time they are waiting. [As of new implementation that third line is 
                 * not true, it is now reusing the same pool threads. Code was restructured to make sure locks  are not interlocked, but there are other cases in which
                 * interlocks can still happen so we weigh the consequences to make an informed decision].
                 * NOTE: This is why they're still using threads.ManualResetEvent instead of the .NET 4.0 CountdownEvent. */
                ExpressionComponent[] exprImages = new ExpressionComponent[windows.Count];
                ManualResetEvent[] eventForImage = new ManualResetEvent[windows.Count];
                ExpressionComponent[] exprCallbacks = new ExpressionComponent[windows.Count];
                ManualResetEvent[] eventForCallbacks = new ManualResetEvent[windows.Count];
                List<ExpressionComponent>[] exprItems = new List<ExpressionComponent>[windows.Count];
                List<ManualResetEvent>[] eventForItems = new List<ManualResetEvent>[windows.Count];
                List<ExpressionComponent>[] exprColor = new List<ExpressionComponent>[windows.Count];
                List<ManualResetEvent>[] eventForColor = new List<ManualResetEvent>[windows.Count];
                List<ExpressionComponent>[] exprFont = new List<ExpressionComponent>[windows.Count];
                List<ManualResetEvent>[] eventForFont = new List<ManualResetEvent>[windows.Count];
                for (int w = 0; w < windows.Count; w++)
                {
                    Type type = windows[w].GetType();
                    if (typeof(MenuWindow).IsAssignableFrom(type))
                    {
                        MenuWindow window = (MenuWindow)windows[w];
                        if (window.mainScript != null)
                        {
                            exprCallbacks[w] = window.mainScript;
                            eventForCallbacks[w] = new ManualResetEvent(false);
                            exprCallbacks[w].AsyncScript(statTracker, guinan, eventForCallbacks[w], window);
                            ThreadPool.UnsafeQueueUserWorkItem(exprCallbacks[w].ThreadPoolCallback, w);
                        }
                        if (window.dynamicImages != null && window.dynamicImages.expressions != null && window.dynamicImages.enable)
                        {
                            exprImages[w] = window.dynamicImages.expressions;
                            eventForImage[w] = new ManualResetEvent(false);
                            exprImages[w].AsyncScript(statTracker, guinan, eventForImage[w], window);
                            ThreadPool.UnsafeQueueUserWorkItem(exprImages[w].ThreadPoolCallback, w);
                        }
                        if (window.content != null)
                        {
                            exprItems[w] = new List<ExpressionComponent>(new ExpressionComponent[window.content.Length]);
                            exprColor[w] = new List<ExpressionComponent>(new ExpressionComponent[window.content.Length]);
                            exprFont[w] = new List<ExpressionComponent>(new ExpressionComponent[window.content.Length]);
                            eventForItems[w] = new List<ManualResetEvent>(new ManualResetEvent[window.content.Length]);
                            eventForColor[w] = new List<ManualResetEvent>(new ManualResetEvent[window.content.Length]);
                            eventForFont[w] = new List<ManualResetEvent>(new ManualResetEvent[window.content.Length]);
                            for (int c = 0; c < window.content.Length; c++)
                            {
                                Dictionary<Object, ExpressionComponent> dictionary = ExpressionComponent.ExtractExpressions(window.content[c], ExpressionComponent.LuaState.NoChange);
                                if (dictionary != null)
                                {
                                    foreach (var itemPair in dictionary)
                                    {
                                        if (itemPair.Key.GetType() == typeof(MenuElement.MenuItem))
                                        {
                                            exprItems[w][c] = itemPair.Value;
                                            eventForItems[w][c] = new ManualResetEvent(false);
                                            exprItems[w][c].AsyncScript(statTracker, guinan, eventForItems[w][c], window.content[c]);
                                            ThreadPool.UnsafeQueueUserWorkItem(exprItems[w][c].ThreadPoolCallback, w);
                                        }
                                        else if (itemPair.Key.GetType() == typeof(MenuDynamicColorManager))
                                        {
                                            exprColor[w][c] = itemPair.Value;
                                            eventForColor[w][c] = new ManualResetEvent(false);
                                            exprColor[w][c].AsyncScript(statTracker, guinan, eventForColor[w][c], window.content[c]);
                                            ThreadPool.UnsafeQueueUserWorkItem(exprColor[w][c].ThreadPoolCallback, w);
                                        }
                                        else if (itemPair.Key.GetType() == typeof(MenuDynamicFontManager))
                                        {
                                            exprFont[w][c] = itemPair.Value;
                                            eventForFont[w][c] = new ManualResetEvent(false);
                                            exprFont[w][c].AsyncScript(statTracker, guinan, eventForFont[w][c], window.content[c]);
                                            ThreadPool.UnsafeQueueUserWorkItem(exprFont[w][c].ThreadPoolCallback, w);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                int totalToWaitFor = 0;
                foreach (ManualResetEvent ev in eventForCallbacks)
                {
                    if (ev != null)
                    {
                        ev.WaitOne();
                        ev.Dispose();
                        totalToWaitFor++;
                    }
                }
                foreach (ManualResetEvent ev in eventForImage)
                {
                    if (ev != null)
                    {
                        ev.WaitOne();
                        ev.Dispose();
                        totalToWaitFor++;
                    }
                }
                for (int w = 0; w < eventForItems.Length; w++)
                {
                    if (eventForItems[w] != null)
                    {
                        for (int c = 0; c < eventForItems[w].Count; c++)
                        {
                            if (eventForItems[w][c] != null)
                            {
                                eventForItems[w][c].WaitOne();
                                eventForItems[w][c].Dispose();
                                totalToWaitFor++;
                            }
                            if (eventForColor[w][c] != null)
                            {
                                eventForColor[w][c].WaitOne();
                                eventForColor[w][c].Dispose();
                                totalToWaitFor++;
                            }
                            if (eventForFont[w][c] != null)
                            {
                                eventForFont[w][c].WaitOne();
                                eventForFont[w][c].Dispose();
                                totalToWaitFor++;
                            }
                        }
                    }
                }
                /* We don't have to wait for any of the ExpressionComponents to wait for their respective items to evaluate since our context
                 * menu prevents users from adding multiple expressions to a given item. If both are enabled, a text overlay would show up. */
                for (int w = 0; w < windows.Count; w++)
                {
                    Type type = windows[w].GetType();
                    if (typeof(MenuWindow).IsAssignableFrom(type))
                    {
                        bool generateTexture = fullReset;
                        Bitmap[] bitmaps = ((MenuElement)windows[w]).CreateMenuComponent(exprImages[w], exprItems[w], exprColor[w], exprFont[w], statTracker, guinan, componentData, IsFromPAK(), ref generateTexture, true, null, fullReset);
                        WindowMessage message = (WindowMessage)((MenuElement)windows[w]).ToPipeMessage(menuID, panel.panelID);
                        PercentagePositions percentages = ((MenuElement)windows[w]).ConvertPixelsToPercent(panel);
                        message.xP = percentages.x;
                        message.yP = percentages.y;
                        message.widthP = percentages.width;
                        message.heightP = percentages.height;
                        message.bWidthP = percentages.boundsWidth;
                        message.bHeightP = percentages.boundsHeight;
                        NamedPipe.SetMessageTexture(ref message.texture, !generateTexture, bitmaps);
                        if (panel.exposeRotationOptions)
                        {
                            message.xRotation += panel.xRotation;
                            message.yRotation += panel.yRotation;
                            message.zRotation += panel.zRotation;
                            if (exposedPosition != null)
                            {
                                message.xRotation += exposedPosition.xRotate;
                                message.yRotation += exposedPosition.yRotate;
                                message.zRotation += exposedPosition.zRotate;
                            }
                        }
                        /* These are order specific */
                        convertedObjects.Add(message);
                        if (type == typeof(MenuButton))
                        {
                            MenuButton button = (MenuButton)windows[w];
                            ButtonMessage bMessage = (ButtonMessage)button.ToButtonPipeMessage();
                            Bitmap[] pressed = button.CreateMenuComponent(exprImages[w], exprItems[w], exprColor[w], exprFont[w], statTracker, guinan, componentData, IsFromPAK(), ref generateTexture, true, button.GetPressedBitmap(componentData, IsFromPAK()), false);
                            NamedPipe.SetMessageTexture(ref bMessage.texture, !generateTexture, pressed);
                            convertedObjects.Add(bMessage);
                        }
                    }
                }
            }
            /* After the rest is loaded, actually add the panel with its respective controls so the actual  client can make the respective changes. */
            actualMessage.data = NamedPipe.CreateDynamicData(convertedObjects);
            lock (panel)
            {
                if(panel.ignoreUserPositionsForOneUpdate)
                {
                    actualMessage.x = panel.x;
                    actualMessage.y = panel.y;
                    panel.ignoreUserPositionsForOneUpdate = false;
                }
                panel.PipeMessageGenerating = false;
            }
            return actualMessage;
        }

        public void SendPanelMessage(PanelMessage message)
        {
            if (m_d3dPtr != null)
            {
                m_d3dPtr.ShowPanel(message);
            }
        }

        public virtual void CreatePipeMessage(StatTracker statTracker, Guinan guinan, bool fullReset = false)
        {
            pipeMessages.Clear();
            ComponentExposedOptions options = null;
            GlobalVariables.componentSettings.settingsManager.exposedOptions.TryGetValue(GetGuid(), out options);
            foreach (KeyValuePair<short, MenuPanel> panel in panels)
            {
                PanelMessage actualMessage = CreatePanelPipeMessage(panel.Value, statTracker, guinan, ref fullReset, options);
                pipeMessages.Add(actualMessage);
            }
            RunCallback("onLoaded", new Dictionary<Object, Object>() { { "fullReset", fullReset } });
        }

        public override void LinkGameStateComponents(GameStateComponents gameState)
        {
            if (gameState.groupManager == null)
            {
                return;
            }
            ComponentManager.methodGroupRef = gameState.groupManager.methodGroups;
            if (menuManager != null)
            {
                foreach (Object obj in ObjectExtensions.GetObjectsOfType(menuManager, typeof(ExpressionComponent), 3, null))
                {
                    ExpressionComponent expression = (ExpressionComponent)obj;
                    expression.RestoreReferences(gameState.groupManager.methodGroups, this);
                }
            }
        }

        public MenuElement GetElementByName(String name)
        {
            if (menuManager != null)
            {
                foreach (MenuElement item in menuManager.menuElementList)
                {
                    if (item != null && item.name == name)
                    {
                        return item;
                    }
                }
            }
            return null;
        }
    }
}
