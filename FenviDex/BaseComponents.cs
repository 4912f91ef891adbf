using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;

namespace FenviDex
{
    [Serializable]
    public class BaseComponents
    {
        [XmlIgnore]
        public bool enabled {get; set;}
        public ComponentInformation componentInformation {get; set;} //Must contain the full file path this is located at, so it may be referenced later
        public bool disallowRemoval { get; set; }
        [XmlIgnore]
        public XmlDictionary<string, ComponentData> componentData { get; set; } //Determines which files and data is needed for component to work
        
        [XmlIgnore]
        protected string m_filePath;
        [XmlIgnore]
        protected string m_pakFilePath;
        [XmlIgnore]
        protected bool m_activated;
        [XmlIgnore]
        protected int m_orderLoaded;
        [XmlIgnore]
        protected bool m_isFromPAK;

        [XmlIgnore]
        protected StatTracker m_statTracker;
        [XmlIgnore]
        protected Guinan m_guinan;



        /**
            GETTERS AND SETTERS
        */

        /// <summary>
        /// Returns the components unique ID marker
        /// </summary>
        public virtual Guid GetGuid()
        {
            return Guid.Empty;
        }

        /// <summary>
        /// Returns the full file path to which the component is saved at (XMLRecursionComponent.xml)
        /// </summary>
        /// <returns></returns>
        public String GetFilePath()
        {
            return m_filePath;
        }

        /// <summary>
        /// Returns the full file path to which the component is saved at (*.PAK)
        /// </summary>
        /// <returns></returns>
        public String GetPAKFilePath()
        {
            return m_pakFilePath;
        }

        public bool IsFromPAK()
        {
            return m_isFromPAK;
        }


        /// <summary>
        /// Displays component name rather than object type when calling ToString (useful for ListView)
        /// </summary>
        public override string ToString()
        {
            if(componentInformation != null && componentInformation.name != null)
            {
                return componentInformation.name;
            }

            return base.ToString();
        }

        /// <summary>
        /// Clears all component data
        /// </summary>
        public virtual void ClearAllData()
        {
            m_isFromPAK = false;
            m_activated = false;
            m_filePath = null;
            if(componentData != null) componentData.Clear();
            componentInformation = null;
        }

        // Returns true if the component can be manually loaded by the user
        public bool CanManualLoad()
        {
            return (componentInformation == null || componentInformation.order == null || componentInformation.order.CanManualLoad()); 
        }



        /**
            ACTIVATION MANAGEMENT
        */

        /// <summary>
        /// Activates the component for use and calls any initializer types
        /// </summary>
        /// <param name="d3d">The DirectX interface for the game</param>
        /// <param name="statTracker">A pointer to the class that stores primary game state information</param>
        /// <param name="fullReset">Signals to the component that a recursion reset has just occured if its value is true</param>
        public virtual bool Activate(D3DXInterface d3d, StatTracker statTracker, Guinan guinan, bool fullReset = false)
        {
            if (enabled) m_activated = true;
            return enabled;
        }

        /// <summary>
        /// Deactivates component and begins freeing up any resources/releasing memory called by the component
        /// </summary>
        /// <param name="destroy"></param>
        public virtual void Deactivate(bool destroy = false)
        {
            m_activated = false;
        }

        public virtual void RunCallback(string callbackProperty, object metaData = null)
        {

        }

        /// <summary>
        /// Called by ComponentManager when ProgramShouldRefresh event functions.  Should be overridden
        /// by any child class that has functionality to respond to ProgramShouldRefresh events.
        /// </summary>
        public virtual void Refresh()
        {

        }

        public virtual void BindClassInstances(StatTracker statTracker, Guinan guinan)
        {
            m_statTracker = statTracker;
            m_guinan = guinan;
        }


        /**
            COMPONENT DATA MANAGEMENT
        */

        public virtual void InitializeOnNull()
        {
            if (componentInformation == null) componentInformation = new ComponentInformation();
            if (componentData == null) componentData = new XmlDictionary<string, ComponentData>();

            componentInformation.classType = this.GetType().ToString();
            componentInformation.assembly = this.GetType().Assembly.ToString();
        }

        /// <summary>
        /// NOT USED YET - Last minute additional changes to the organization of the ComponentData class may create
        /// a single point of entry for associating component files with the component object
        /// </summary>
        /// <param name="container"></param>
        public virtual void BuildComponentData(ref object container, bool setContainerValues = true) { }

        // Helper function: trys to find a file on the users hard drive, and builds a component out of it
        protected void AddComponentDataFromFile(ref String filePath, bool setFileValue, Type type, string nameOverload = null)
        {
            if (filePath != null && File.Exists(filePath))
            {
                ComponentData data = new ComponentData();
                FileInfo info = new FileInfo(filePath);

                data.data = File.ReadAllBytes(filePath);
                data.dataType = type;
                data.fileName = info.Name;

                String hashKey = nameOverload != null ? nameOverload : info.Name + "_" + data.dataType;
                componentData[hashKey] = data;
                if(setFileValue)
                {
                    filePath = hashKey;
                }
            }
        }



        /**

            COMPONENT CONTAINER MANAGEMENT

        */

        /// <summary>
        /// Assembles component ready for use within a component container.  Adds pointers, 
        /// links data and components and registers components with other managers, such as PluginManager.
        /// </summary>
        /// <param name="xmlFilePath">Activate to prepare settings for XML serialization</param>
        public virtual bool Assemble(String xmlFilePath = null)
        {
            if (componentInformation != null)
            {
                componentInformation.classType = this.GetType().ToString();
                componentInformation.assembly = this.GetType().Assembly.ToString();
            }

            return true;
        }

        /// <summary>
        /// Returns true while the component is activated
        /// </summary>
        public virtual bool IsActive()
        {
            return m_activated;
        }

        /// <summary>
        /// Saves the component to disk; the base component has nothing to save
        /// </summary>
        /// <param name="filePath"></param>
        public virtual bool SaveToFile(String filePath = null)
        {
            return false;
        }

        /// <summary>
        /// Attempts to prepare component settings for XML serialization, and then serializes and saves the component
        /// to disk while preparing settings making them readable.  Default filePath is set by the component
        /// </summary>
        /// <param name="filePath"></param>
        public bool SaveToFile<T>(T objectToSave, String filePath = null, int buildTypeLevels = 0, Type baseType = null) where T : class
        {
            // Revert to default location to save file
            if (filePath == null)
            {
                filePath = m_filePath;
                if (filePath == null)
                {
                    return false;
                }
            }

            GlobalLog.Log("Saving component: " + filePath);

            if(componentInformation != null) componentInformation.sampleImage = FileManager.GetRelativeFilePath(componentInformation.sampleImage, false, true);

            // Write to disk
            using (StreamWriter sw = new StreamWriter(filePath))
            {
                sw.Write(XMLConversion.ToXML(objectToSave));
            }

            GlobalLog.Log("Component saved: " + filePath);
            m_filePath = filePath;

            return true;
        }

        /// <summary>
        /// Deserializes and loads component XML from disk if one exists at the specified file path.
        /// Type must match XML being deserialized; also, XML member fields must match component fields
        /// </summary>
        /// <param name="filePath"></param>
        public T LoadFromFile<T>(String filePath) where T : class
        {
            if (filePath != null && File.Exists(filePath))
            {
                GlobalLog.Log("Loading component: " + filePath);
                using (StreamReader sr = new StreamReader(filePath))
                {
                    T unserializedObject = XMLConversion.FromXML<T>(sr.ReadToEnd());
                    m_filePath = filePath;
                    GlobalLog.Log("Component loaded");
                    return unserializedObject;
                }
            }
            else return null;
        }

        /// <summary>
        /// Takes a byte array reference (serialized resource) attempts to deserialize the given 
        /// resource and loads it into a ComponentContainer
        /// </summary>
        /// <param name="resource"></param>
        /// <returns></returns>
        public T LoadFromResource<T>(Byte[] resource) where T : class
        {
            if (resource != null)
            {
                using (StreamReader sr = new StreamReader(new MemoryStream(resource)))
                {
                    return XMLConversion.FromXML<T>(sr.ReadToEnd());
                }
            }
            return null;
        }


        /**
         
            PACKING AND UNPACKING COMPONENTS AS A PAK FILE

         */
        public virtual void CreatePAKFile(String fileName)
        {
           
        }

        protected PAKFormat BeginPAKCreation()
        {
            PAKFormat pak = new PAKFormat();
            componentInformation.backupSampleImage = componentInformation.sampleImage; // Convert file location to a file path from disk to memory

            String imagePath = componentInformation.sampleImage;
            if (!String.IsNullOrEmpty(imagePath))
            {
                AddComponentDataFromFile(ref imagePath, true, typeof(Bitmap));
                componentInformation.sampleImage = imagePath;
            }

            pak.objects = new List<object>();
            CopyObjectToPAKFormat<ComponentInformation>(ref pak, componentInformation);
            return pak;
        } 
        
        protected void EndPAKCreation()
        {
            componentInformation.sampleImage = componentInformation.backupSampleImage; // Restore original filepath link
        }


        public virtual PAKFormat LoadFromPAKFile(String fileName)
        {
            ClearAllData();

            m_pakFilePath = fileName;
            PAKFormat pak = RetrievePAKFromFile(fileName);
            ComponentInformation info;

            ExtractObjectFromPAK<ComponentInformation>(pak, out info);
            if (info == null || !info.CheckType(GetType())) return null;
            componentInformation = info;
            
            m_isFromPAK = true;
            return pak;
        }


        public virtual PAKFormat LoadFromPAKFile(Byte[] bytes)
        {
            ClearAllData();

            m_pakFilePath = null;
            PAKFormat pak = RetrievePAKFromBytes(bytes);
            ComponentInformation info;

            ExtractObjectFromPAK<ComponentInformation>(pak, out info);
            if (info == null || !info.CheckType(GetType())) return null; 
            componentInformation = info;

            m_isFromPAK = true;
            return pak;
        }


        public void SetOrderLoaded(int value)
        {
            m_orderLoaded = value;
        }

        public int GetOrderLoaded()
        {
            return m_orderLoaded;
        }


        /// <summary>
        /// This is the preferred way to begin deserialization of a PAK file.  Loads the file into a PAK format
        /// object that contains a list of 'packaged' objects that were serialized when creating the PAK file.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static PAKFormat RetrievePAKFromFile(String filePath)
        {
            return FileManager.DeserializeObjectFromBinaryFile<PAKFormat>(filePath);
        }

        public static PAKFormat RetrievePAKFromBytes(Byte[] bytes)
        {
            return FileManager.DeserializeObjectFromBytes<PAKFormat>(bytes);
        }

        /// <summary>
        /// Helper function: walks a retrieved PAK format object and extracts objects of the requested type.
        /// This shouldn't be needed for files that don't use variable typed lists, but is recommended in case
        /// PAK files are ever created without extending BaseComponent or with multiple top level objects to serialize.
        /// </summary>
        public static bool ExtractObjectFromPAK<T>(PAKFormat pak, out T extractedObject)
        {
            if (pak != null)
            {
                object extObj = pak.objects.Find(o => o.GetType().IsTypeOrSubType(typeof(T)));
                if (extObj != null)
                {
                    extractedObject = (T)(extObj);
                    return true;
                }
            }
            extractedObject = default(T);
            return false;
        }

        // Helper function: copies a (serialized) deep clone of an arbitrary type; adds it to the top level PAK object
        // that is built using the object type list (List<object>) member type of PAKFormat.  Needed in case the construction
        // of PAK files changes.
        protected T CopyObjectToPAKFormat<T>(ref PAKFormat pak, T objectToCopy)
        {
            T copiedOutput = XMLConversion.FromXML<T>(XMLConversion.ToXML(objectToCopy));
            pak.objects.Add(copiedOutput);
            return copiedOutput;
        }





        /**
            MIXED COMPONENT SETTING MANAGEMENT
         */

        /// <summary>
        /// Deactivates component and sets settings to reflect defaults.  Used in settings type components primarily
        /// and is not meant for direct use by the component.
        /// </summary>
        public virtual void RestoreDefaults()
        {
            
        }

        /// <summary>
        /// Only types inherited from compositor respect this function at the moment, but base includes the function signature
        /// to allow extraction of the method when this type of component is loaded as a BaseComponent.  Linking components is
        /// primarily used by compositors but could be useful for other components, it allows the object pointers the component
        /// uses to be swapped out for different component objects of the same type as the bound types.
        /// </summary>
        public virtual void LinkComponents<T>(T methods) { }

        public virtual void LinkGameStateComponents(GameStateComponents components) { }

    }
}
