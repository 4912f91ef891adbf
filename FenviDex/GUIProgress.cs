using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace FenviDex
{
	/// <summary>
	/// One download row of the updater window: the file name, its size text and a 0-100 bar.
	/// The size text and the bar each follow a property of a download order, updated on the
	/// order's PropertyChanged, which the order raises on the window's thread. It is a child
	/// form: the updater adds it to a panel and shows it.
	/// </summary>
	public partial class GUIProgress : GUIForm
	{
		/// <summary>
		/// The source and handler each control follows. One per control, so setting it again
		/// replaces the old one, and all are detached when this row is disposed, because the
		/// orders outlive the updater window.
		/// </summary>
		private readonly Dictionary<Control, KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>> m_bindings =
			new Dictionary<Control, KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>>();

		public GUIProgress()
		{
			InitializeComponent();
			Initialize();

			this.Disposed += GUIProgress_Disposed;
			// Added to a panel as a child control, so it cannot be a top-level window.
			TopLevel = false;
		}

		public void SetName(string name)
		{
			this.nameLabel.Text = name;
		}

		/// <summary>
		/// Shows text until the source's dataMember holds a value, then follows that value.
		/// </summary>
		public void SetPosition(string text, object dataSource, string dataMember)
		{
			this.positionLabel.Text = text;
			Bind(this.positionLabel, dataSource, dataMember, value =>
			{
				if (value != null)
				{
					this.positionLabel.Text = value.ToString();
				}
			});
		}

		/// <summary>
		/// Starts the bar at value, then follows the source's dataMember.
		/// </summary>
		public void SetProgress(int value, object dataSource, string dataMember)
		{
			this.progressBar.Value = value;
			Bind(this.progressBar, dataSource, dataMember, newValue =>
			{
				this.progressBar.Value = Convert.ToInt32(newValue);
			});
		}

		/// <summary>
		/// Applies the member's current value at once, as a data binding would, and again each
		/// time the source reports that member changed.
		/// </summary>
		private void Bind(Control target, object dataSource, string dataMember, Action<object> apply)
		{
			Unbind(target);

			PropertyDescriptor property = TypeDescriptor.GetProperties(dataSource)[dataMember];
			apply(property.GetValue(dataSource));

			INotifyPropertyChanged source = dataSource as INotifyPropertyChanged;
			if (source != null)
			{
				PropertyChangedEventHandler handler = (sender, e) =>
				{
					if (e.PropertyName == dataMember)
					{
						this.TSExecuteMethod(new MethodInvoker(() => apply(property.GetValue(dataSource))));
					}
				};
				source.PropertyChanged += handler;
				m_bindings[target] = new KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>(source, handler);
			}
		}

		private void Unbind(Control target)
		{
			KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler> binding;
			if (m_bindings.TryGetValue(target, out binding))
			{
				binding.Key.PropertyChanged -= binding.Value;
				m_bindings.Remove(target);
			}
		}

		private void GUIProgress_Disposed(object sender, EventArgs e)
		{
			try
			{
				foreach (Control target in new List<Control>(m_bindings.Keys))
				{
					Unbind(target);
				}
			}
			catch (Exception ex)
			{
				ErrorHandling.HandleException(ex);
			}
		}
	}
}
