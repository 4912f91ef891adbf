using System;
using System.Threading.Tasks;

namespace FenviDex.Plugins
{
    /// <summary>
    /// Contract of a plugin assembly. PluginManager loads the first concrete type implementing it
    /// (public parameterless constructor) whose GetGuid is not empty, then calls LinkHost, Load
    /// and Run. The event members are called only while the plugin is enabled.
    /// </summary>
    public interface IPlugin
    {
        /// <summary>
        /// Identity of the plugin; loading the same Guid again reuses the loaded instance.
        /// </summary>
        Guid GetGuid();

        PluginInformation GetInformation();

        void LinkHost(Core core);

        void Load();

        void Run();

        void Shutdown();

        /// <summary>
        /// Called from the program's frame with the frame time; plugins are awaited one after another.
        /// </summary>
        Task Frame(double frameTime);

        void OnMainFormLoad();

        /// <summary>
        /// A mapped key that belongs to no component was pressed (activate true) or released.
        /// </summary>
        void UpdateNonComponentKeys(InputTriggers trigger, bool activate);

        void TrayContextMenuVisibilityChanged(object sender, EventArgs e);

        void SaveConfig();

        void OnConfigOpen(GUIConfiguration config);

        /// <summary>
        /// Value of a library item whose selected type the program does not know; null when the
        /// plugin does not know it either.
        /// </summary>
        object GetExternalLibraryItem(string type, StatTracker statTracker, Guinan guinan);

        /// <summary>
        /// Returns the ScriptVariable wrapper for a value type the plugin adds, or the given
        /// variable unchanged.
        /// </summary>
        ScriptVariable ChooseDynamicScriptVariableFromType(Type dynamicTypeCheck, ScriptVariable scriptVariable);

        void OnComponentLoaded(BaseComponents component);

        void OnStatTrackerInitialize(StatTracker statTracker);

        void OnGuinanInitialize(Guinan guinan);

        void OnAllComponentsLoaded();

        void BuildComponents(BaseComponents components, bool skipLoaded, bool resetDefaults);
    }
}
