/*
 * Moves a serializable GameStateManager record (a guid, component information and a list of method
 * groups) between XML files, PAK archives and memory. Assemble optionally clears and reloads from
 * an XML path, falls back to RestoreDefaults when nothing loaded, then calls InitializeOnNull so
 * the lines after it can dereference the manager. The component information is copied from the
 * manager after assembling and into it before saving, and both PAK loaders overwrite the extracted
 * manager's componentInfo with the value this class holds. RestoreReferences and CreateNew are
 * empty virtual hooks called or exposed for subclasses.
 */
using Newtonsoft.Json;
using Polenter.Serialization;
using System;
using System.Collections.Generic;

namespace FenviDex
{
    [Serializable]
    public class GameStateComponents : BaseComponents
    {
        [Serializable]
        public class GameStateManager
        {
            public Guid guid { get; set; }
            public ComponentInformation componentInfo { get; set; }
            public List<MethodGroup> methodGroups { get; set; }
        }

        public GameStateManager groupManager { get; set; }

        public override void ClearAllData()
        {
            base.ClearAllData();
            groupManager = null;
        }

        public override bool Assemble(string xmlFilePath = null)
        {
            if (xmlFilePath != null)
            {
                ClearAllData();
                groupManager = LoadFromFile<GameStateManager>(xmlFilePath);
            }

            if (groupManager == null)
            {
                RestoreDefaults();
            }

            // Success is captured before InitializeOnNull, so a call that ends with a freshly
            // created empty manager still returns false.
            bool success = groupManager != null;

            InitializeOnNull();

            // InitializeOnNull has just ensured groupManager is non-null, so this read cannot fail
            // even when loading and defaults produced nothing.
            componentInformation = groupManager.componentInfo;

            RestoreReferences();

            base.Assemble();

            return success;
        }

        public virtual void RestoreReferences()
        {
        }

        public override void CreatePAKFile(string filePath)
        {
            if (filePath != null)
            {
                PAKFormat format = BeginPAKCreation();

                // The manager is converted inside the PAK session opened above, and
                // BuildComponentData receives the converted object by reference before
                // componentData is appended as a second entry.
                object groups = CopyObjectToPAKFormat<GameStateManager>(ref format, groupManager);

                BuildComponentData(ref groups, true);

                format.objects.Add(componentData);

                FileManager.SerializeObjectToBinaryFile(format, filePath);

                EndPAKCreation();
            }
        }

        public override PAKFormat LoadFromPAKFile(String fileName)
        {
            PAKFormat objectFormat = base.LoadFromPAKFile(fileName);

            if (objectFormat != null)
            {
                ExtractObjectFromPAK(objectFormat, out GameStateManager groups);

                groupManager = groups;
                // The componentInfo stored inside the extracted manager is replaced by the
                // component information this class holds after the base load.
                groupManager.componentInfo = componentInformation;
            }

            return objectFormat;
        }

        public override PAKFormat LoadFromPAKFile(byte[] bytes)
        {
            PAKFormat objectFormat = base.LoadFromPAKFile(bytes);

            if (objectFormat != null)
            {
                ExtractObjectFromPAK(objectFormat, out GameStateManager groups);

                groupManager = groups;
                groupManager.componentInfo = componentInformation;
            }

            return objectFormat;
        }

        public virtual void CreateNew()
        {
        }
        
        public override void RestoreDefaults()
        {
            // Only the remembered path is cleared; no manager is created here, which is why
            // Assemble relies on InitializeOnNull afterwards.
            m_filePath = null;
        }

        public override void InitializeOnNull()
        {
            if (groupManager == null)
            {
                groupManager = new GameStateManager();
            }

            base.InitializeOnNull();
        }

        public override bool SaveToFile(string filePath = null)
        {
            // Copying first makes the saved file carry the current component information rather
            // than whatever the manager held when loaded.
            groupManager.componentInfo = componentInformation;
            return base.SaveToFile<GameStateManager>(groupManager, filePath);
        }

        public override Guid GetGuid()
        {
            // Requires groupManager to be set, so it should follow Assemble or a PAK load;
            // otherwise the dereference throws.
            return groupManager.guid;
        }
    }
}
