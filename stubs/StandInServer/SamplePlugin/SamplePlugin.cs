// The plugin of the stand-in server's catalogue (mod 104, stubs/StandInServer/data/catalogue.json).
// It is no part of RTST: the smallest IPlugin that shows what the program calls on a plugin it
// loads. It notes each call (in Calls and in RTST's log) and, when the main window loads, adds
// an item to its Tools menu, which Shutdown takes away again.

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using FenviDex;
using FenviDex.Plugins;

namespace SamplePlugin
{
    public class SamplePlugin : IPlugin
    {
        /// <summary>The calls received, in order; a call repeated at once (Frame) is noted once.</summary>
        public readonly List<string> Calls = new List<string>();

        /// <summary>The Tools menu item added on OnMainFormLoad; null while none is shown.</summary>
        public ToolStripMenuItem MenuItem;

        Core m_core;

        void Note(string call)
        {
            lock (Calls)
            {
                if (Calls.Count == 0 || Calls[Calls.Count - 1] != call)
                {
                    Calls.Add(call);
                    GlobalLog.Log("Sample Plugin: " + call);
                }
            }
        }

        public Guid GetGuid()
        {
            return new Guid("5a3c1e0e-6b1f-4c57-9d2a-0c9e6f5d1041");
        }

        public PluginInformation GetInformation()
        {
            return new PluginInformation { name = "Sample Plugin" };
        }

        public void LinkHost(Core core)
        {
            m_core = core;
            Note("LinkHost");
        }

        public void Load()
        {
            Note("Load");
        }

        public void Run()
        {
            Note("Run");
        }

        public void Shutdown()
        {
            Note("Shutdown");
            GUIMain main = m_core?.GetMainForm();
            if (MenuItem != null && main != null && !main.IsDisposed)
            {
                main.RemoveToolsItem(MenuItem);
            }
            MenuItem = null;
        }

        public Task Frame(double frameTime)
        {
            Note("Frame");
            return Task.FromResult(0);
        }

        public void OnMainFormLoad()
        {
            Note("OnMainFormLoad");
            GUIMain main = m_core?.GetMainForm();
            if (main != null && MenuItem == null)
            {
                MenuItem = new ToolStripMenuItem("Sample Plugin");
                main.AddToolsItem(MenuItem);
            }
        }

        public void UpdateNonComponentKeys(InputTriggers trigger, bool activate) { }

        public void TrayContextMenuVisibilityChanged(object sender, EventArgs e) { }

        public void SaveConfig() { }

        public void OnConfigOpen(GUIConfiguration config) { }

        public object GetExternalLibraryItem(string type, StatTracker statTracker, Guinan guinan)
        {
            return null;
        }

        public ScriptVariable ChooseDynamicScriptVariableFromType(Type dynamicTypeCheck, ScriptVariable scriptVariable)
        {
            return scriptVariable;
        }

        public void OnComponentLoaded(BaseComponents component) { }

        public void OnStatTrackerInitialize(StatTracker statTracker) { }

        public void OnGuinanInitialize(Guinan guinan) { }

        public void OnAllComponentsLoaded() { }

        public void BuildComponents(BaseComponents components, bool skipLoaded, bool resetDefaults) { }
    }
}
