namespace FenviDex.Plugins
{
    /// <summary>
    /// What a plugin tells about itself (IPlugin.GetInformation). The Mod Manager lists the plugin
    /// by name, or by its Guid when the name is null.
    /// </summary>
    public class PluginInformation
    {
        public string name { get; set; }
    }
}
