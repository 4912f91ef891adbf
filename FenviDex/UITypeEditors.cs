using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Drawing2D;

namespace FenviDex
{
    /// <summary>
    /// Used as a foundation library for other components to allow sustainable code. 
    /// Class is used in reference to MethodManger elements such as menu, warnings, UI, etc.
    /// 
    /// Summary: UITypeEditors is a series of classes which can override how a serialized
    /// object displays inside the PropertyGrid interface, either through functionality
    /// or GUI changes.
    /// 
    /// Version: 2.00 - Restructured code. Larger adjustments.
    /// </summary>

    /// <summary>
    /// Overrider class for our custom UITypeEditors
    /// </summary>
    public class UITypeOverload
    {
        /// <summary>
        /// Until SetData is called the style is None, which tells the PropertyGrid to show no edit
        /// button.
        /// </summary>
        private System.Drawing.Design.UITypeEditorEditStyle m_editStyle = System.Drawing.Design.UITypeEditorEditStyle.None;
        private Type m_type = null;

        /// <summary>
        /// Each editor class holds one static instance, so these settings apply to every property
        /// using that editor.
        /// </summary>
        public void SetData( UITypeEditorEditStyle style, Type type)
        {
            m_editStyle = style;
            m_type = type;
        }

        public UITypeEditorEditStyle GetStyle()
        {
            return m_editStyle;
        }

        public Type GetEditorType()
        {
            return m_type;
        }
    }

    /// <summary>
    /// The Editor for our Image Name. 
    /// </summary>
    public class ImageNameEditor : FileNameEditor
    {
        // For this file name editor we simply unhide and rename our predefined File Filter and Title properties.

        public static readonly OpenFileDialog TypeOverload = new OpenFileDialog();

        protected override void InitializeDialog(OpenFileDialog openFileDialog)
        {
            base.InitializeDialog(openFileDialog);

            // TypeOverload only holds the Title and Filter to apply. They are set after the base
            // call so they replace its settings, and they are shared by every property using this
            // editor.
            openFileDialog.Title = TypeOverload.Title;
            openFileDialog.Filter = TypeOverload.Filter;
        }
    }

    /// <summary>
    /// Custom Sound Editor File Name
    /// </summary>
    public class SoundNameEditor : FileNameEditor
    {
        // For this file name editor we simply unhide and rename our predefined File Filter and Title properties.
        public static readonly OpenFileDialog TypeOverload = new OpenFileDialog();

        protected override void InitializeDialog(OpenFileDialog openFileDialog)
        {
            base.InitializeDialog(openFileDialog);

            // Same as ImageNameEditor, with its own static Title and Filter.
            openFileDialog.Title = TypeOverload.Title;
            openFileDialog.Filter = TypeOverload.Filter;
        }
    }

    /// <summary>
    /// Method Group Editor used in GlobalEvent.
    /// </summary>
    public class MethodGroupEditor : UITypeEditor
    {
        public static readonly UITypeOverload TypeOverload = new UITypeOverload();

        private Object m_extendedObject = null;

        /// <summary>
        /// The edit style comes from the shared TypeOverload, not from the delegate editor.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return TypeOverload.GetStyle();
        }

        /// <summary>
        /// Delegates to an editor of the type configured in TypeOverload, created on first use and
        /// cached, and recreated when the configured type changes. When CreateInstance yields null,
        /// value is returned unchanged. The configured type must derive from UITypeEditor for the
        /// cast below.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, Object value)
        {
            // from ExpressionEditor
            Type type = TypeOverload.GetEditorType();
            if (m_extendedObject == null || m_extendedObject.GetType() != type)
            {
                m_extendedObject = GlobalFunctions.CreateInstance(type, new object[] { });
            }

            if (m_extendedObject == null)
            {
                return value;
            }

            return ((UITypeEditor)m_extendedObject).EditValue(context, provider, value);
        }
    }

    /// <summary>
    /// Expression Editor used in Menu Library.
    /// </summary>
    public class ExpressionEditor : UITypeEditor
    {
        public static readonly UITypeOverload TypeOverload = new UITypeOverload();
        private Object m_extendedObject = null;

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return TypeOverload.GetStyle();
        }

        /// <summary>
        /// Same delegation as MethodGroupEditor, using this class's own TypeOverload and cache.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, Object value)
        {
            Type type = TypeOverload.GetEditorType();
            if (m_extendedObject == null || m_extendedObject.GetType() != type)
            {
                m_extendedObject = GlobalFunctions.CreateInstance(type, new object[] { });
            }

            if (m_extendedObject == null)
            {
                return value;
            }

            return ((UITypeEditor)m_extendedObject).EditValue(context, provider, value);
        }

    }

    /// <summary>
    /// User control in WeaponMetadata for the IFF Tags Editor.
    /// </summary>
    public class WeaponGroupEditor : UITypeEditor
    {
        public static readonly UITypeOverload TypeOverload = new UITypeOverload();
        private Object m_extendedObject = null;

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return TypeOverload.GetStyle();
        }

        /// <summary>
        /// Same delegation as MethodGroupEditor, using this class's own TypeOverload and cache.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, Object value)
        {
            // from ExpressionEditor
            Type type = TypeOverload.GetEditorType();
            if (m_extendedObject == null || m_extendedObject.GetType() != type)
            {
                m_extendedObject = GlobalFunctions.CreateInstance(type, new object[] { });
            }

            if (m_extendedObject == null)
            {
                return value;
            }

            return ((UITypeEditor)m_extendedObject).EditValue(context, provider, value);
        }
    }

    /// <summary>
    /// User control in VehicleMetaData for the IFF Tags Editor.
    /// </summary>
    public class VehicleGroupEditor : UITypeEditor
    {
        public static readonly UITypeOverload TypeOverload = new UITypeOverload();
        Object m_extendedObject = null;

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return TypeOverload.GetStyle();
        }

        /// <summary>
        /// Same delegation as MethodGroupEditor, using this class's own TypeOverload and cache.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, Object value)
        {
            // from ExpressionEditor
            Type type = TypeOverload.GetEditorType();
            if (m_extendedObject == null || m_extendedObject.GetType() != type)
            {
                m_extendedObject = GlobalFunctions.CreateInstance(type, new object[] { });
            }

            if (m_extendedObject == null)
            {
                return value;
            }

            return ((UITypeEditor)m_extendedObject).EditValue(context, provider, value);
        }
    }
}
