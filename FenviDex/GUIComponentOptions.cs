using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

using static FenviDex.Theme;

namespace FenviDex
{
	/// <summary>
	/// Settings used to alter the behaviour of a component while in development.
	/// </summary>
	/// <remarks>This form should only ever considered a TopLevel = false child FORM!</remarks>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class GUIComponentOptions : GUIForm
	{
		public System.Guid ComponentGuid{ get; set; }
		public bool Confirmed{ get; set; }

		private ComponentExposedOptions ExposedOptions{ get; set; }

		/// <summary>
		/// Creates a GUIComponentOptions by the given reference to a BaseComponent.
		/// </summary>
		/// <param name="component">BaseComponent that manages a ScriptVariableManager.</param>
		public GUIComponentOptions(BaseComponents component, ComponentExposedOptions exposedOptions)
		{
			InitializeComponent();
			Initialize();
			UpdateControlScheme( contextMenuStrip1 );
			contextMenuStrip1.Renderer = new CustomToolStripRenderer();

			//store References.
			m_component = component;
			ExposedOptions = exposedOptions;

			// Layout is suspended while one panel per variable is added, so layout runs once at
			// the end instead of after every panel.
			FormExtensions.SuspendLayoutAllControls( this );
			foreach( ScriptVariable variable in exposedOptions.variables )
			{
				if( variable.exposeToUser )
				{
					// The shared global value and tooltip override the exposed option's own ones,
					// so the editor opens on what is currently in effect. This writes into the
					// exposed variable itself, before the copy below is taken. As in SaveSettings,
					// only the global that shares this variable's guid counts.
					ScriptVariable globalVariable = GlobalScriptVariables.GetVariable( variable.variableName );
					if( globalVariable != null && object.Equals( globalVariable.guid, variable.guid ) )
					{
						variable.Value = globalVariable.Value;
						variable.toolTip = globalVariable.toolTip;
					}

					CreateControlEdit( variable );
				}
			}
			FormExtensions.ResumeLayoutAllControls( this );

			// Falls back to the component guid when no display name is set.
			nameLabel.Text = m_component.componentInformation.name ?? m_component.GetGuid().ToString();

			// COMPONENT's SHOULD always create this control as a TopLevel = false form!
			Dock = DockStyle.Fill;
			// This form is embedded in a host control; TopLevel must be false for it to be added
			// as a child.
			TopLevel = false;
		}

		//===== GUI EVENTS ==================================
		//Handling the events of the GUI call
		//===================================================

		/// <summary>
		/// Occurs when the generated 'SAVE' button is clicked.
		/// </summary>
		private void saveButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The form closes only after a successful save; if saving throws, it stays open
				// with the edits intact.
				SaveSettings();
				Close();
			}
			catch( Exception exception )
			{
				ErrorHandling.HandleException( exception );
			}
		}
		/// <summary>
		/// Occurs when the generated 'CANCEL' button is clicked.
		/// </summary>
		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				Close();
			}
			catch( Exception exception )
			{
				ErrorHandling.HandleException( exception );
			}
		}
		private void restoreDefaultsToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			try
			{
				ToolStripItem toolStripItem = sender as ToolStripItem;
				if( toolStripItem != null )
				{
					// The source control must be one registered in m_controlEdits. Any other
					// control yields null, and RestoreDefaults then does nothing.
					Control sourceControl = toolStripItem.GetSourceControl();
					if( sourceControl != null )
					{
						RestoreDefaults( GetControlEditByControl( sourceControl ) );
					}
				}
			}
			catch( Exception exception )
			{
				ErrorHandling.HandleException( exception );
			}
		}

		//===== CREATE CONTROLS =============================
		//Handles creating the controls to display
		//===================================================

		/// <summary>
		/// Creates a generated control that displays information to the user.
		/// </summary>
		/// <remarks>
		/// Takes a ScriptVariable type passed in and generates out a util-GUI that will allow the user to edit it.
		/// </remarks>
		/// <param name="variable">The ScriptVariable that we are going to generate controls based off of.</param>
		private void CreateControlEdit( ScriptVariable variable )
		{
			//Variable to edit.
			EditVariable editVariable = new EditVariable();

			//Choose a dynamic variable based off the given variable.
			ScriptVariable copy = ScriptVariable.ChooseDynamicFromType( variable.GetValueType(), variable );
			Type variableActualType = copy.GetValueType();
			// Deep-copies the value through an XML round trip, so the controls edit a detached
			// copy. The exposed and global variables only change when SaveSettings writes the copy
			// back, which is why Cancel needs no undo step.
			object oCopy			= XMLConversion.FromXML<object>( XMLConversion.ToXML( copy.Value ) );

			editVariable.DisplayName	= copy.displayName;
			editVariable.Value			= oCopy;
			editVariable.guid			= copy.guid;

			List<Control> editControls = new List<Control>();

			//Setup.
			Label propertyNameLabel = null;
			CustomPanel customPanel = CreateCustomPanel();
			customPanel.Dock = DockStyle.Top;

			// Type dispatch order matters: bool is tested before IsNumeric, and each branch
			// decides which controls are registered for lookups, context menu and saving.
			if( variableActualType == typeof( bool ) )
			{
				CheckBox displayCheckBox	= CreateCheckBox();
				displayCheckBox.DataBindings.Add( "Checked", editVariable, "Value" );

				displayCheckBox.Text = editVariable.DisplayName;
				displayCheckBox.Dock = DockStyle.Left;

				//add tool tip
				if( !string.IsNullOrEmpty( variable.toolTip ) ) toolTip1.SetToolTip( displayCheckBox, variable.toolTip );

				//Store for later.
				editControls.Add( displayCheckBox );
			}
			else if( variableActualType == typeof( string ) )
			{
				propertyNameLabel = CreateNameLabel( editVariable );
				propertyNameLabel.AutoSize		= true;
				propertyNameLabel.Location		= new Point( 0, 0 );

				TextBox displayTextBox		= CreateTextBox();
				displayTextBox.DataBindings.Add( "Text", editVariable, "Value", false, DataSourceUpdateMode.OnPropertyChanged );
				displayTextBox.Location		= new Point( 0, 21 );

				//add tool tip
				if( !string.IsNullOrEmpty( variable.toolTip ) ) toolTip1.SetToolTip( displayTextBox, variable.toolTip );
				
				//Store for later.
				editControls.Add( displayTextBox );

				// A height of 50 fits the name label at y 0 and the editor at y 21.
				customPanel.Size = new Size( 300, 50 );
			}
			else if( variableActualType.IsNumeric() )
			{
				propertyNameLabel = CreateNameLabel( editVariable );
				propertyNameLabel.PerformLayout();
				propertyNameLabel.Location		= new Point( 0, 0 );

				NumericUpDown displayNumeric	= CreateNumericUpDown();
				// Decimal types show 2 decimal places; integer types show none.
				displayNumeric.DecimalPlaces	= variableActualType.IsDecimal() ? 2 : 0;
				displayNumeric.Location			= new Point( 0, 21 );
				displayNumeric.DataBindings.Add( "Value", editVariable, "Value", false, DataSourceUpdateMode.OnPropertyChanged );

				//add tool tip
				if( !string.IsNullOrEmpty( variable.toolTip ) ) toolTip1.SetToolTip( displayNumeric, variable.toolTip );

				//Store for later.
				editControls.Add( displayNumeric );

				customPanel.Size = new Size( 300, 50 );
			}
			else if( variableActualType == typeof( XmlFont ) )
			{
				propertyNameLabel = CreateNameLabel( editVariable );
				propertyNameLabel.Location		= new Point( 0, 0 );

				int buttonFontOffset			= 21;
				Label buttonFontLabel			= CreateLabel();
				buttonFontLabel.Name			= "fontLabel";
				buttonFontLabel.Location		= new Point( 0, buttonFontOffset );
				// Bound to the whole Value, so the label text follows the XmlFont assigned by the
				// font dialog. It is also registered, which lets its context menu map back to this
				// variable.
				// Mono: a label bound OnPropertyChanged writes its own text back into Value, which
				// turns the XmlFont into a string; the label only shows the value, so it never
				// writes back.
				buttonFontLabel.DataBindings.Add( "Text", editVariable, "Value", false, DataSourceUpdateMode.Never );

				Button buttonFont				= CreateButton();
				buttonFont.Text					= "...";
				buttonFont.Font					= new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
				buttonFont.Location				= new Point( 160, buttonFontOffset );
				buttonFont.Anchor				= AnchorStyles.Right;
				buttonFont.Click				+= new EventHandler( Button_Click_OpenFontDialog );
				// The chained assignment fixes the button at 60 wide, keeping its current height.
				buttonFont.MaximumSize			= buttonFont.MinimumSize = buttonFont.Size = new Size( 60, buttonFont.Height );
				
				//Store for later.
				editControls.Add( buttonFont );
				
				//For display font name.
				editControls.Add( buttonFontLabel );

				customPanel.Size = new Size( 300, 50 );
			}
			else if( variableActualType == typeof( XmlColor ) )
			{
				propertyNameLabel = CreateNameLabel( editVariable );
				propertyNameLabel.Location		= new Point( 0, 0 );

				PictureBox pictureBox			= CreatePictureBox();
				pictureBox.BackColor			= ((XmlColor)editVariable.Value).ToColor();
				pictureBox.Font					= new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
				pictureBox.Location				= new Point( 160, 0 );
				pictureBox.Anchor				= AnchorStyles.Right;
				pictureBox.Click				+= new EventHandler( Button_Click_OpenColorDialog );
				pictureBox.MaximumSize			= pictureBox.MinimumSize = pictureBox.Size = new Size( 60, 60 );
				// Registered in IgnoreThemeControls because its BackColor is the colour swatch
				// itself.
				IgnoreThemeControls.Add( pictureBox.Name );

				//Store for later.
				editControls.Add( pictureBox );
			}
			else if( variableActualType == typeof( ImagePath ) )
			{
				//Our prop name label!
				propertyNameLabel				= CreateNameLabel( editVariable );
				propertyNameLabel.Location		= new Point( 0, 0 );

				//Other offsets.
				int buttonImageOffset			= 21;

				//Button!
				Button buttonImage				= CreateButton();
				buttonImage.Text				= "...";
				buttonImage.Font				= new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
				buttonImage.Location			= new Point( 160, buttonImageOffset );
				buttonImage.Anchor				= AnchorStyles.Right;

				editControls.Add( buttonImage );

				//Our path display.
				TextBox textBoxImagePath		= CreateTextBox();
				// Binds to the nested path member, and OnPropertyChanged pushes each keystroke
				// into the copy's path. The LostFocus handler therefore only refreshes the preview
				// and sibling text boxes.
				textBoxImagePath.DataBindings.Add( "Text", editVariable, "Value.path", false, DataSourceUpdateMode.OnPropertyChanged );
				textBoxImagePath.LostFocus		+= new EventHandler( Text_LostFocus_OpenImage );
				textBoxImagePath.Location		= new Point( 0, buttonImageOffset );

				//add tool tip
				if( !string.IsNullOrEmpty( variable.toolTip ) ) toolTip1.SetToolTip( textBoxImagePath, variable.toolTip );

				editControls.Add( textBoxImagePath );

				//Finishing up on Button Click events and other attributes...
				buttonImage.MaximumSize			= buttonImage.MinimumSize = buttonImage.Size = new Size( 60, textBoxImagePath.Height );
				buttonImage.Click				+= new EventHandler( Button_Click_OpenImage );

				//add tool tip
				if( !string.IsNullOrEmpty( variable.toolTip ) ) toolTip1.SetToolTip( buttonImage, variable.toolTip );

				//Our image preview / Picture box!
				PictureBox pictureBoxImage = CreatePictureBox();
				// The preview sits to the right of the 60 px button: x = 160 + 60 + 10 = 230. It
				// is square, at the button height plus 5.
				pictureBoxImage.Location		= new Point( 160 + buttonImage.Width + 10, buttonImageOffset );
				pictureBoxImage.Size			= new Size( buttonImage.Height + 5, buttonImage.Height + 5 );
				pictureBoxImage.Anchor			= AnchorStyles.Right;
				pictureBoxImage.DoubleClick		+= new EventHandler( Pb_DoubleClick );

				editControls.Add( pictureBoxImage );

				//Loads image picture box image.
				string currentPath				= ((ImagePath)editVariable.Value).path;
				// A path that does not exist yet leaves the preview empty.
				SetPictureForImagePath( pictureBoxImage, currentPath );

				customPanel.Size = new Size( 300, 50 );
			}
			else if( variableActualType == typeof( SoundPath ) )
			{
				//Our prop name label!
				propertyNameLabel				= CreateNameLabel( editVariable );
				propertyNameLabel.Location		= new Point( 0, 0 );

				//Other offsets.
				int buttonSoundOffset			= 21;

				//Button!
				Button buttonSound				= CreateButton();
				buttonSound.Text				= "...";
				buttonSound.Font				= new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
				buttonSound.Location			= new Point( 160, buttonSoundOffset );
				buttonSound.Anchor				= AnchorStyles.Right;

				editControls.Add( buttonSound );

				//Our path display.
				TextBox textBoxSoundPath		= CreateTextBox();
				textBoxSoundPath.DataBindings.Add( "Text", editVariable, "Value.path", false, DataSourceUpdateMode.OnPropertyChanged );
				textBoxSoundPath.Location		= new Point( 0, buttonSoundOffset );

				//add tool tip
				if( !string.IsNullOrEmpty( variable.toolTip ) ) toolTip1.SetToolTip( textBoxSoundPath, variable.toolTip );

				textBoxSoundPath.LostFocus += new EventHandler( Text_LostFocus_OpenSound );

				editControls.Add( textBoxSoundPath );

				//Finishing up on Button Click events and other attributes...
				buttonSound.MaximumSize			= buttonSound.MinimumSize = buttonSound.Size = new Size( 60, textBoxSoundPath.Height );
				buttonSound.Click				+= new EventHandler( Button_Click_OpenSound );

				//add tool tip
				if( !string.IsNullOrEmpty( variable.toolTip ) ) toolTip1.SetToolTip( buttonSound, variable.toolTip );

				//Button!
				Button buttonSoundPlay				= CreateButton();
				// The play button lands beside the browse button, at x = 160 + 60 + 10 = 230, as a
				// square of the browse button's height.
				buttonSoundPlay.Location		= new Point( 160 + buttonSound.Width + 10, buttonSoundOffset );
				buttonSoundPlay.BackgroundImage	= global::FenviDex.Properties.Resources.rightArrowGray;
				buttonSoundPlay.BackgroundImageLayout = ImageLayout.Stretch;
				buttonSoundPlay.Size			= new Size( buttonSound.Height, buttonSound.Height );
				buttonSoundPlay.Anchor			= AnchorStyles.Right;
				buttonSoundPlay.Click			+= new EventHandler( SoundPlay_Click );

				editControls.Add( buttonSoundPlay );
				
				customPanel.Size = new Size( 300, 50 );
			}

			//Sets the sender tag to the objectEdit...
			ControlEditObjects controlEditObject = new ControlEditObjects( editVariable );
			foreach( Control control in editControls )
			{
				if( control.IsNotNullOrDisposed() )
				{
					AddContextMenu( control );

					customPanel.Controls.Add( control );

					List<Control> controls;
					if( !m_controlEdits.TryGetValue( controlEditObject, out controls ) )
					{
						// The first control creates the list for this key; later controls append
						// to it.
						m_controlEdits[controlEditObject] = new List<Control>() { control };
					}
					else
					{
						controls.Add( control );
					}
				}
			}
			// Stays null for bool, whose check box carries its own text, and for unmatched types.
			// The label is added to the panel but never registered, so it has no restore menu.
			if( propertyNameLabel.IsNotNullOrDisposed() )
				customPanel.Controls.Add( propertyNameLabel );

			//Add our custom panel...
			tableLayoutPanel.Controls.Add( customPanel );
			customPanel.PerformLayout();
		}

		/// <summary>
		/// Creates a custom panel and returns it.
		/// </summary>
		private CustomPanel CreateCustomPanel()
		{
			return new CustomPanel()
			{
				Name = "displayCustomPanel",
				Size = new Size( 300, 30 ),
				Anchor = ( ( AnchorStyles.Top | AnchorStyles.Bottom ) | AnchorStyles.Left | AnchorStyles.Right ),
			};
		}
		/// <summary>
		/// Creates a name label based off the given EditVariable provided.
		/// </summary>
		/// <param name="editVariable">The edit variable of which to place a name for.</param>
		private Label CreateNameLabel( EditVariable editVariable )
		{
			Label propertyNameLabel		= CreateLabel();
			propertyNameLabel.Text			= editVariable.DisplayName;
			propertyNameLabel.Dock			= DockStyle.Left;

			return propertyNameLabel;
		}

		#region Basic Controls
		/// <summary>
		/// Creates a basic label.
		/// </summary>
		private Label CreateLabel()
		{
			return new Label()
			{
				Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0))),
				Name						= "displaySaveLabel",
				Size						= new Size(162, 100),
				AutoSize					= true,
			};
		}
		/// <summary>
		/// Creates a basic checkbox.
		/// </summary>
		private CheckBox CreateCheckBox()
		{
			return new CheckBox()
			{
				AutoSize					= true,
				BackColor					= System.Drawing.Color.Transparent,
				FlatStyle					= System.Windows.Forms.FlatStyle.Standard,
				Font						= new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0))),
				Location					= new System.Drawing.Point(12, 34),
				Name						= "displaySaveCheckBox",
				Size						= new System.Drawing.Size(162, 25),
				TabIndex					= 23,
				Text						= "Display Notification",
				UseVisualStyleBackColor		= false,
				ForeColor = GlobalVariables.theme.GetColor( "ForeColor" ),
			};
		}
		/// <summary>
		/// Creates a basic button.
		/// </summary>
		private Button CreateButton()
		{
			return new Button()
			{
				Name = "button",
				AutoSize = true,
				Anchor = AnchorStyles.Right | AnchorStyles.Top,
			};
		}
		/// <summary>
		/// Creates a basic textbox.
		/// </summary>
		private TextBox CreateTextBox()
		{
			return new TextBox()
			{
				Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0))),
				Name						= "displaySaveTextBox",
				Size						= new Size(150, 100),
				Anchor = ( ( AnchorStyles.Left | AnchorStyles.Right ) ),
			};
		}
		/// <summary>
		/// Creates a basic numeric up downd.
		/// </summary>
		private NumericUpDown CreateNumericUpDown()
		{
			return new NumericUpDown()
			{
				Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0))),
				Name						= "displaySaveTextBox",
				Size						= new Size(150, 100),
				Anchor						= ( ( AnchorStyles.Left | AnchorStyles.Right ) ),
				Maximum						= int.MaxValue,
				Minimum						= int.MinValue,
			};
		}
		/// <summary>
		/// Creates a basic picture box.
		/// </summary>
		private PictureBox CreatePictureBox()
		{
			return new PictureBox()
			{
				Size = new Size(100, 100),
				BackgroundImageLayout = ImageLayout.Zoom,
				Anchor						= ( ( ( AnchorStyles.Top | AnchorStyles.Bottom ) |AnchorStyles.Left) | AnchorStyles.Right ),
			};
		}
		/// <summary>
		/// Creates a basic property grid.
		/// </summary>
		private PropertyGrid CreatePropertGrid()
		{
			return new PropertyGrid()
			{
				Anchor						= ( ( ( AnchorStyles.Top | AnchorStyles.Bottom ) |AnchorStyles.Left) | AnchorStyles.Right ),
				Font						= new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0))),
				HelpVisible					= false,
				LineColor					= System.Drawing.Color.DimGray,
				Location					= new Point(12, 34),
				Name						= "propertyGrid",
				SelectedItemWithFocusBackColor	= System.Drawing.Color.LightGray,
				Size						= new Size(285, 75),
				TabIndex					= 47,
				ToolbarVisible				= false,
				ViewBackColor				= System.Drawing.Color.DimGray,
				ViewBorderColor				= System.Drawing.Color.DimGray,
			};
		}
		/// <summary>
		/// Adds our context menu to the control.
		/// </summary>
		/// <param name="control"></param>
		private void AddContextMenu( Control control )
		{
			control.ContextMenuStrip = contextMenuStrip1;
		}

		#endregion Basic Controls

		/// <summary>
		/// Stored controls and their respected EditVariables.
		/// </summary>
		public class ControlEditObjects
		{
			public ControlEditObjects( EditVariable v )
			{
				editVariable = v;
			}

			/// <summary>
			/// The variable being edited.
			/// </summary>
			public EditVariable editVariable{ get; set; }
		}

		/// <summary>
		/// Keyed by ControlEditObjects reference identity, since that class does not override
		/// Equals or GetHashCode. One key exists per generated variable, and its list holds every
		/// control whose events must map back to that variable.
		/// </summary>
		private readonly Dictionary <ControlEditObjects, List<Control>> m_controlEdits = new Dictionary<ControlEditObjects, List<Control>>();

		/// <summary>
		/// Finds the ControlEditObjects whose generated controls contain the given control.
		/// </summary>
		private ControlEditObjects GetControlEditByControl( Control control )
		{
			// A linear search over every registered control, which is acceptable for the few
			// options one component exposes.
			if( control == null ) return null;

			foreach( KeyValuePair<ControlEditObjects, List<Control>> pair in m_controlEdits )
			{
				if( pair.Value != null )
				{
					foreach( Control editControl in pair.Value )
					{
						if( object.ReferenceEquals( editControl, control ) )
						{
							return pair.Key;
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Loads and returns the bitmap for the given imagePath, however, if the image is invalid
		/// this will display a MessageBox, so only use this method when required to show MessageBox.
		/// </summary>
		private Bitmap LoadBitmapForImagePath( ImagePath imagePath, string path, bool showError = true )
		{
			try
			{
				// Returns null on any load failure; callers treat null as an invalid path.
				return imagePath.LoadBitmap( path );
			}
			catch(Exception exception )
			{
				if( showError ) MessageBox.Show( "Could not load bitmap: " + exception.Message );
			}

			return null;
		}

		#region Client Button Click Events.

		/// <summary>
		/// Text_LostFocus event that tries to parse file path and create an image from given path, otherwise does nothing
		/// </summary>
		private void Text_LostFocus_OpenImage(object sender, EventArgs e)
		{
			try
			{
				var editControl = GetControlEditByControl(sender as Control);
				if( editControl != null && editControl.editVariable != null && editControl.editVariable.Value != null && editControl.editVariable.Value.GetType() == typeof( ImagePath ) )
				{
					var textBox = sender as TextBox;
					if( textBox != null )
					{
						var imagePath = (ImagePath)editControl.editVariable.Value;
						var path = textBox.Text;

						// If valid path was given, then find all controls that represent this variable, and update them.
						List<Control> controls;
						// The bitmap load runs with showError false, so a bad typed path is
						// ignored quietly instead of popping a message on every focus change.
						// Nothing else is updated unless the file loads as an image.
						if( LoadBitmapForImagePath( imagePath, path, false ) != null && m_controlEdits.TryGetValue( editControl, out controls ) )
						{
							PictureBox picture = null;
							foreach( var control in controls )
							{
								// Only the first PictureBox in the list receives the new preview,
								// while every TextBox gets the path.
								if( picture == null ) picture = control as PictureBox;

								TextBox textBoxPath = control as TextBox;
								if( textBoxPath != null )
								{
									textBoxPath.Text = path;
								}
							}
							if( picture != null )
							{
								SetPictureForImagePath( picture, path );
							}
						}
					}
				}
			}
			catch( Exception exception )
			{
				ErrorHandling.HandleException( exception );
			}
		}

		private void SetPictureForImagePath(PictureBox pictureBox, string path)
		{
			// A missing file leaves the current preview as it is. Image.FromFile keeps the file
			// open for as long as the image lives, so the replaced image is disposed.
			if( pictureBox.IsNotNullOrDisposed() && File.Exists(path) )
			{
				Image previous = pictureBox.BackgroundImage;
				pictureBox.BackgroundImage = Image.FromFile( path );
				if( previous != null ) previous.Dispose();
			}
		}

		/// <summary>
		/// Text_LostFocus event that tries to parse file path and store it as the sound path, otherwise does nothing
		/// </summary>
		private void Text_LostFocus_OpenSound(object sender, EventArgs e)
		{
			try
			{
				var editControl = GetControlEditByControl(sender as Control);
				if( editControl != null && editControl.editVariable != null && editControl.editVariable.Value != null && editControl.editVariable.Value.GetType() == typeof( SoundPath ) )
				{
					var textBox = sender as TextBox;
					if( textBox != null )
					{
						var soundPath = (SoundPath)editControl.editVariable.Value;
						var path = textBox.Text;

						// If valid path was given, then find all controls that represent this variable, and update them.
						List<Control> controls;
						// Sound paths are only checked for existence, with no format check;
						// playback decides later whether the file is usable.
						if( File.Exists( path ) && m_controlEdits.TryGetValue( editControl, out controls ) )
						{
							foreach( var control in controls )
							{
								TextBox textBoxPath = control as TextBox;
								if( textBoxPath != null )
								{
									textBoxPath.Text = path;
									soundPath.path = path;
								}
							}
						}
					}
				}
			}
			catch( Exception exception )
			{
				ErrorHandling.HandleException( exception );
			}
		}

		/// <summary>
		/// Does a Font Dialog and allows a user to pick a new Font.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void Button_Click_OpenFontDialog(object sender, EventArgs e)
		{
			var editCtrl = GetControlEditByControl(sender as Control);
			if( editCtrl?.editVariable?.Value?.GetType() == typeof( XmlFont ) )
			{
				// The dialog starts from the current font, and FontMustExist only allows installed
				// fonts.
				fontDialog1.Font			= ((XmlFont)editCtrl.editVariable.Value).font;
				fontDialog1.FontMustExist	= true;
				var result					= fontDialog1.ShowDialog();

				if( result == DialogResult.OK )
				{
					var xmlFont					= new XmlFont(fontDialog1.Font);

					// Assigns a new XmlFont instead of mutating the old one.
					editCtrl.editVariable.Value = xmlFont;
				}
			}
		}

		/// <summary>
		/// Does a Color Dialog and allows a user to pick a new Color.
		/// </summary>
		private void Button_Click_OpenColorDialog(object sender, EventArgs e)
		{
			var editCtrl = GetControlEditByControl(sender as Control);
			if( editCtrl?.editVariable?.Value?.GetType() == typeof( XmlColor ) )
			{
				colorDialog1.Color = ((XmlColor)editCtrl.editVariable.Value).ToColor();

				var result = colorDialog1.ShowDialog();
				if( result == DialogResult.OK )
				{
					var xmlColor = new XmlColor(colorDialog1.Color);
					editCtrl.editVariable.Value = xmlColor;

					List<Control> controls;
					if(m_controlEdits.TryGetValue( editCtrl, out controls ) )
					{
						foreach( var control in controls )
						{
							PictureBox pictureBoxColor = control as PictureBox;
							if( pictureBoxColor != null )
							{
								pictureBoxColor.BackColor = xmlColor.ToColor();
								// Only the first PictureBox is the swatch; the loop stops there.
								break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Does a Open File Dialog and allows a user to pick a new sound file and audio file type.
		/// </summary>
		private void Button_Click_OpenSound(object sender, EventArgs e)
		{
			try
			{
				var editCtrl = GetControlEditByControl(sender as Control);
				if( editCtrl != null && editCtrl.editVariable != null && editCtrl.editVariable.Value != null && editCtrl.editVariable.Value.GetType() == typeof( SoundPath ) )
				{
					SoundPath soundPath	= ((SoundPath)editCtrl.editVariable.Value);

					openFileDialog1.Title = "Open a sound file.";
					openFileDialog1.Filter = FileManager.BuildFiltersFromList( soundPath.allowedFileTypes.ToStringList() );

					//Prioritize default component-based installation.
					if( m_component != null && m_component.componentInformation != null && m_component.componentInformation.order != null )
					{
						openFileDialog1.InitialDirectory = Network.Distribution.BuildCorrectInstallDirectory(m_component.componentInformation.order, true);
					}
					else
					{
						openFileDialog1.InitialDirectory = Application.StartupPath;
					}

					// Clears the designer default or a previous pick, so the dialog never
					// preselects a stale file name.
					openFileDialog1.FileName = "";


					if( openFileDialog1.ShowDialog() == DialogResult.OK )
					{
						//Once this is pressed we know that the user DID NOT cancel.
						//So the followinng code should be executed...
						soundPath.path = openFileDialog1.FileName;

						//Set path display box text.
						List<Control> controls;
						if(m_controlEdits.TryGetValue( editCtrl, out controls ) )
						{
							foreach( var control in controls )
							{
								TextBox textBoxPath = control as TextBox;
								if( textBoxPath != null )
								{
									textBoxPath.Text = soundPath.path;
									break;
								}
							}
						}
					}
				}
			}
			catch( Exception exception )
			{
				ErrorHandling.HandleException( exception );
			}
		}
		/// <summary>
		/// Does a Open File Dialog and allows a user to pick a new image to replace the previously chosen.
		/// </summary>
		private void Button_Click_OpenImage(object sender, EventArgs e)
		{
			try
			{
				var editCtrl = GetControlEditByControl(sender as Control);
				if( editCtrl != null && editCtrl.editVariable != null && editCtrl.editVariable.Value != null && editCtrl.editVariable.Value.GetType() == typeof( ImagePath ) )
				{
					var imagePath = ((ImagePath)editCtrl.editVariable.Value);

					openFileDialog1.Title = "Open an image file.";
					openFileDialog1.Filter = FileManager.BuildFiltersFromList( imagePath.allowedFileTypes.ToStringList() );

					//Prioritize default component-based installation.
					if( m_component != null && m_component.componentInformation != null && m_component.componentInformation.order != null )
					{
						openFileDialog1.InitialDirectory = Network.Distribution.BuildCorrectInstallDirectory(m_component.componentInformation.order, true);
					}
					else
					{
						openFileDialog1.InitialDirectory = Application.StartupPath;
					}

					openFileDialog1.FileName = "";

					if( openFileDialog1.ShowDialog() == DialogResult.OK )
					{
						//Once this is pressed we know that the user DID NOT cancel.
						//So the followinng code should be executed...
						string pathOfImage = openFileDialog1.FileName;

						// If valid path was given, then find all controls that represent this variable, and update them.
						List<Control> controls;
						// showError is true here because the user picked this file explicitly and
						// should learn why it was rejected.
						if( LoadBitmapForImagePath( imagePath, pathOfImage, true ) != null && m_controlEdits.TryGetValue( editCtrl, out controls ) )
						{
							// Update all text displays
							PictureBox picture = null;
							foreach( var control in controls )
							{
								if( picture == null ) picture = control as PictureBox;

								TextBox textPath = control as TextBox;
								if( textPath != null )
								{
									textPath.Text = pathOfImage;
								}
							}

							if( picture != null )
							{
								SetPictureForImagePath( picture, pathOfImage );
							}
						}
					}
				}
			}
			catch( Exception exception )
			{
				ErrorHandling.HandleException( exception );
			}
		}

		/// <summary>
		/// Occurs when the sound play button is clicked, which plays the chosen sound.
		/// </summary>
		private void SoundPlay_Click(object sender, EventArgs e)
		{
			try
			{
				Button button = sender as System.Windows.Forms.Button;
				if( button != null )
				{
					var editCtrl = GetControlEditByControl(button);
					string pathTo = "";
					// Casts to SoundPath without a type check; this handler is only wired to play
					// buttons built in the SoundPath branch.
					if( editCtrl != null && editCtrl.editVariable != null && editCtrl.editVariable.Value != null ) pathTo					= ((SoundPath)editCtrl.editVariable.Value).path;

					if( File.Exists( pathTo ) )
					{
						RecursionMain.GetCore().GetSoundPlayer().PlayCustomSound( pathTo );
					}
				}
			}
			catch( Exception exception )
			{
				ErrorHandling.HandleException( exception );
			}
		}

		/// <summary>
		/// Occurs when the 'Image' PictureBox is double-clicked, which Displays a GUIConfirm with the user chosen image.
		/// </summary>
		private void Pb_DoubleClick(object sender, EventArgs e)
		{
			try
			{
				var pb = sender as PictureBox;
				if(pb != null)
				{
					var editCtrl			= GetControlEditByControl(pb);
					string pathTo			= "";
					// The path comes from Value.ToString(), so the viewer opens only when that
					// string names an existing file.
					if( editCtrl != null && editCtrl.editVariable != null && editCtrl.editVariable.Value != null ) pathTo	= editCtrl.editVariable.Value.ToString();

					if( File.Exists( pathTo ) )
					{
						// Open a GUIConfirm with the image only.
						var guiConfirm							= new GUIConfirm(false, false, false);
						guiConfirm.TopMost = true;
						guiConfirm.infoLabel.Text				= "Image Viewer";
						guiConfirm.textBox.Text					= "";
						guiConfirm.infoLabel2.Text				= pathTo;
						guiConfirm.Name							= "Image Viewer";
						guiConfirm.Text							= "Image Viewer";
						guiConfirm.Width						= guiConfirm.Height = 500;
						guiConfirm.textBox.Cursor				= Cursors.Arrow;
						guiConfirm.confirmButton.Visible		= false;
						guiConfirm.cancelButton.Text			= "Close";

						var pictureBoxViewer					= new PictureBox();
						// Shows the preview's already loaded image rather than reading the file
						// again.
						pictureBoxViewer.BackgroundImage		= pb.BackgroundImage;
						pictureBoxViewer.BackgroundImageLayout	= ImageLayout.Zoom;
						guiConfirm.textBox.Controls.Add( pictureBoxViewer );
						pictureBoxViewer.Dock					= DockStyle.Fill;
					
						// Modal, owned by this form, so the viewer closes before editing
						// continues.
						guiConfirm.ShowDialog(this);
						guiConfirm.Dispose();
					}
				}
			}
			catch( Exception exception )
			{
				ErrorHandling.HandleException( exception );
			}
		}

		#endregion Client Button Click Events.

		//METHODS ///////////////////////////////////////////////////////
		//
		/// <summary>
		/// Restores the current default value of the given ControlEetObject's Variable.
		/// </summary>
		/// <remarks>
		/// This method allow us to restore the value of the variableGui back to the value set in the
		/// ScriptVariableManager, they are not linked learn about restoring here how neat.
		/// </remarks>
		void RestoreDefaults(ControlEditObjects obj)
		{
			if( obj != null )
			{
				//Defaults are read from the .PAK's inner scriptVariables.
				var dataComponent				= ComponentManager.CreateComponentFromPAK( m_component.GetPAKFilePath() ) as BaseComponents;
				if( dataComponent != null )
				{
					var dataDefaults			= SettingsComponents.RetrieveDefaultScriptVariablesForComponent( dataComponent );
					foreach( ScriptVariable variable in dataDefaults )
					{
						if( object.Equals( variable.guid, obj.editVariable.guid ) )
						{
							// Only the edit copy changes; nothing reaches the shared settings
							// until Save is pressed.
							obj.editVariable.Value = variable.Value;
						}
					}
				}
			}
		}

		/// <summary>
		/// Saves the current edited properties from the controlDataGUIs.
		/// </summary>
		public void SaveSettings()
		{
			//Look through these controls and save (only of those which have been edited).
			foreach( ControlEditObjects controlEditObject in m_controlEdits.Keys )
			{
				// Variables are matched by guid, not by name or position. An edit whose guid is no
				// longer in ExposedOptions is silently dropped.
				ScriptVariable variable		= ExposedOptions.variables.Find( v => object.Equals( v.guid, controlEditObject.editVariable.guid ) );
				if( variable != null )
				{
					variable.Value			= controlEditObject.editVariable.Value;
					ScriptVariable globalVar= GlobalScriptVariables.GetVariable( variable.variableName );
					// A global with the same name but a different guid is left untouched. Only the
					// global that shares this variable's guid receives the saved value.
					if( globalVar != null && object.Equals( globalVar.guid, variable.guid ) )
					{
						globalVar.Value		= variable.Value;
					}
				}
			}

			// Runs after all values are written, so the component sees the complete new set.
			m_component.Refresh();
		}

		#region Disposal

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// components owns the tooltip and context menu created in InitializeComponent.
			if(disposing && (components != null)) components.Dispose();

			base.Dispose(disposing);
		}

		#endregion Disposal

	//INITIALIZE COMPONENT///////////////////////////////////////////
		//
        #region GENERATED CODE
        /// <summary>
        /// Required method for Designer support - do not modify the contents of this method with the code editor.
        /// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.cancelButton = new MetroFramework.Controls.MetroButton();
			this.saveButton = new MetroFramework.Controls.MetroButton();
			this.nameLabel = new System.Windows.Forms.Label();
			this.tableLayoutPanel = new System.Windows.Forms.Panel();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.toolTip1 = new System.Windows.Forms.ToolTip( this.components );
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip( this.components );
			this.restoreDefaultsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.fontDialog1 = new System.Windows.Forms.FontDialog();
			this.colorDialog1 = new System.Windows.Forms.ColorDialog();
			this.contextMenuStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ( ( System.Windows.Forms.AnchorStyles ) ( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.cancelButton.BackColor = System.Drawing.Color.DarkSlateGray;
			this.cancelButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
			this.cancelButton.Cursor = System.Windows.Forms.Cursors.Hand;
			this.cancelButton.FontSize = MetroFramework.MetroButtonSize.Tall;
			this.cancelButton.FontWeight = MetroFramework.MetroButtonWeight.Regular;
			this.cancelButton.Location = new System.Drawing.Point( 212, 231 );
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size( 85, 22 );
			this.cancelButton.TabIndex = 50;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.Theme = MetroFramework.MetroThemeStyle.Dark;
			this.cancelButton.UseCustomBackColor = true;
			this.cancelButton.UseSelectable = true;
			this.cancelButton.Click += new System.EventHandler( this.cancelButton_Click );
			// 
			// saveButton
			// 
			this.saveButton.Anchor = ( ( System.Windows.Forms.AnchorStyles ) ( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.saveButton.BackColor = System.Drawing.Color.DarkSlateGray;
			this.saveButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
			this.saveButton.Cursor = System.Windows.Forms.Cursors.Hand;
			this.saveButton.FontSize = MetroFramework.MetroButtonSize.Tall;
			this.saveButton.FontWeight = MetroFramework.MetroButtonWeight.Regular;
			this.saveButton.Location = new System.Drawing.Point( 121, 231 );
			this.saveButton.Name = "saveButton";
			this.saveButton.Size = new System.Drawing.Size( 85, 22 );
			this.saveButton.TabIndex = 49;
			this.saveButton.Text = "Save";
			this.saveButton.Theme = MetroFramework.MetroThemeStyle.Dark;
			this.saveButton.UseCustomBackColor = true;
			this.saveButton.UseSelectable = true;
			this.saveButton.Click += new System.EventHandler( this.saveButton_Click );
			// 
			// nameLabel
			// 
			this.nameLabel.Anchor = ( ( System.Windows.Forms.AnchorStyles ) ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.nameLabel.BackColor = System.Drawing.Color.Transparent;
			this.nameLabel.Font = new System.Drawing.Font( "Segoe UI", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( ( byte ) ( 0 ) ) );
			this.nameLabel.Location = new System.Drawing.Point( 12, 9 );
			this.nameLabel.Name = "nameLabel";
			this.nameLabel.Size = new System.Drawing.Size( 285, 44 );
			this.nameLabel.TabIndex = 51;
			this.nameLabel.Text = "Name";
			// 
			// tableLayoutPanel
			// 
			this.tableLayoutPanel.Anchor = ( ( System.Windows.Forms.AnchorStyles ) ( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
						| System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.tableLayoutPanel.AutoScroll = true;
			this.tableLayoutPanel.Location = new System.Drawing.Point( 12, 56 );
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			this.tableLayoutPanel.Size = new System.Drawing.Size( 285, 169 );
			this.tableLayoutPanel.TabIndex = 53;
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.FileName = "openFileDialog1";
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.restoreDefaultsToolStripMenuItem} );
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new System.Drawing.Size( 160, 26 );
			// 
			// restoreDefaultsToolStripMenuItem
			// 
			this.restoreDefaultsToolStripMenuItem.Name = "restoreDefaultsToolStripMenuItem";
			this.restoreDefaultsToolStripMenuItem.Size = new System.Drawing.Size( 159, 22 );
			this.restoreDefaultsToolStripMenuItem.Text = "Restore Defaults";
			this.restoreDefaultsToolStripMenuItem.Click += new System.EventHandler( this.restoreDefaultsToolStripMenuItem_Click );
			// 
			// GUIComponentOptions
			// 
			this.AllowMove = false;
			this.AllowResize = false;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.Teal;
			this.ClientSize = new System.Drawing.Size( 309, 265 );
			this.Controls.Add( this.tableLayoutPanel );
			this.Controls.Add( this.nameLabel );
			this.Controls.Add( this.cancelButton );
			this.Controls.Add( this.saveButton );
			this.DoubleBuffered = true;
			this.MinimumSize = new System.Drawing.Size( 150, 150 );
			this.Name = "GUIComponentOptions";
			this.ReduceFlickering = false;
			this.Text = "5";
			this.Controls.SetChildIndex( this.saveButton, 0 );
			this.Controls.SetChildIndex( this.cancelButton, 0 );
			this.Controls.SetChildIndex( this.nameLabel, 0 );
			this.Controls.SetChildIndex( this.tableLayoutPanel, 0 );
			this.contextMenuStrip1.ResumeLayout( false );
			this.ResumeLayout( false );
		}
#endregion

		//INITIALIZE VARIABLES///////////////////////////////////////////
		//
		private System.ComponentModel.IContainer components;
		private MetroFramework.Controls.MetroButton saveButton;
		private MetroFramework.Controls.MetroButton cancelButton;
		private BaseComponents m_component;

		private System.Windows.Forms.Label nameLabel;
		private System.Windows.Forms.Panel tableLayoutPanel;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.Windows.Forms.ToolStripMenuItem restoreDefaultsToolStripMenuItem;
		private System.Windows.Forms.FontDialog fontDialog1;
		private System.Windows.Forms.ColorDialog colorDialog1;
	}
}
