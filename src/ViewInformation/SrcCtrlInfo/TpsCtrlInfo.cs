/*
 * Builds an information panel that shows a clickable, indented tree of controller, system,
 * network, module and device entries on the left and a read-only-style text area of property lines
 * on the right. Selecting a tree row expands or collapses it and then fills the text box with the
 * matching properties, read from the controller, the SystemInfo helpers or the Devices object. The
 * nested list class keeps the tree shape only through item order plus a per-item Level, inserting
 * children directly after their parent row and removing them again on collapse. Module lists and
 * the RobotWare version string are read once and kept in fields, while device properties are read
 * on every selection and can be re-read through the refresh button.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using System.Windows.Forms;

// tps
using DRAVEVIO.Robotics.Tps;
using DRAVEVIO.Robotics.Tps.Resources;
using DRAVEVIO.Robotics.Tps.Windows.Forms;
using DRAVEVIO.Robotics.Dcl;
using DRAVEVIO.Robotics.Dcl.SystemInfo;
using DRAVEVIO.Robotics.Tps.Globalization;
using Button = DRAVEVIO.Robotics.Tps.Windows.Forms.Button;
using TextBox = DRAVEVIO.Robotics.Tps.Windows.Forms.TextBox;
using ListView = DRAVEVIO.Robotics.Tps.Windows.Forms.ListView;
using ListViewItem = DRAVEVIO.Robotics.Tps.Windows.Forms.ListViewItem;

namespace DRAVEVIO.Robotics.Tps.Controls
{
	/// <summary>
	/// Panel that owns the tree list, the text box, the refresh button and the Devices instance
	/// shared with the tree list; every text line is appended through the AddPropertyItem
	/// overloads.
	/// </summary>
	public class TpsCtrlInfo : TpsControl
	{
		/// <summary>
		///	Represent the view info control
		/// </summary>
		public TpsCtrlInfo(DRAVEVIO.Robotics.Dcl.Controller DclController)
		{
			try
			{
				// With a null controller nothing is created, so the control stays empty and the
				// fields remain null; every later handler assumes this block ran.
				if(null != DclController)
				{
					// SystemInfo is initialised with the current language before any other
					// SystemInfo call here, including the module reads at the end of this block.
					SystemInfo.Init(TpsCultureInfo.GetLanguage());

					InitializeComponent();

                    _tpsRM = new TpsResourceManager();
                    _refreshButton = new Button();

					this._dclController = DclController;
					this._dclDevices = new Devices();

					this._textBox = new TextBox();

					this._textBox.Multiline = true;
					this._textBox.Enabled = true;
					this._textBox.WordWrap = true;
					this._textBox.ScrollBars = ScrollBars.Vertical;

					// The tree list receives the same Devices instance and reads device children
					// from it; only this outer control disposes it.
					this._tpsTreeList = new TpsCtrlInfoTreeList(_dclDevices);
					this._tpsTreeList.View = System.Windows.Forms.View.List;
					this._tpsTreeList.Name = "ViewInfoCtrlTreeList";

					// The tree fills the left 318 pixels, the text box starts at x 318 in the
					// right half of the 636-pixel-wide control, and the button sits below the text
					// box.
					this._textBox.Size = new Size(318, 300); 
					this._textBox.Location = new Point(318, 0); 

					this._refreshButton.Bounds = new Rectangle(400, 310, 140, 40);
					this._refreshButton.Text = this._tpsRM.GetString("STBINFO_REFRESH_BUTTON"); 
					// Refresh stays disabled until getDeviceItemProperties has written at least
					// one device property line.
					this._refreshButton.Enabled = false;
					this._refreshButton.Click += new EventHandler(this.refreshButton_Click);

					this._refreshButton.Font = TpsFont.Font12b;

					this._tpsTreeList.Size = new Size(318, 355); 
					this._tpsTreeList.Location = new Point(0, 0); 
					// ItemActivate, not a plain click, drives expand, collapse and property
					// display through Treelist_Click.
					this._tpsTreeList.ItemActivate +=new EventHandler(Treelist_Click);

					this._tpsTreeList.ShowSelection = true;
					this._tpsTreeList.SelectionEnabledOverScrollbuttons = true;
					this.Controls.Add(this._textBox);
					this.Controls.Add(this._refreshButton);
					this.Controls.Add(this._tpsTreeList);

					this.Location = new System.Drawing.Point(2, 0);

					this._textBox.Font = TpsFont.Font10b;
					this.Font = TpsFont.Font10b;
					this.Size = new Size(636, 355);

					// Localised labels are looked up once and reused by the Show and Get methods
					// below.
					this._nameLabel = this._tpsRM.GetString("STBINFO_TXT_NAME");
					this._idLabel = this._tpsRM.GetString("STBINFO_TXT_ID");
					this._keyLabel = this._tpsRM.GetString("STBINFO_TXT_KEY");
					this._optionLabel = this._tpsRM.GetString("STBINFO_TXT_OPTIONS");
					this._versionLabel = this._tpsRM.GetString("STBINFO_TXT_VERSION");

                    // get installed modules
                    SystemInfo.GetInstalledModules(ModuleType.ControlModule, ref this._cModules);
                    // Control and drive module arrays are read once here and reused on every later
                    // selection, so modules installed afterwards are not shown until the control
                    // is rebuilt.
                    SystemInfo.GetInstalledModules(ModuleType.DriveModule, ref this._dModules);
                }
            }
            catch(GeneralException gex)
            {
                ExceptionHelp.ReThrowException(this, "TpsCtrlInfo", gex);
            }
            catch(Exception ex)
            {
                ExceptionHelp.GenerateException(this, "TpsCtrlInfo", ex);
            }
		}

		/// <summary>
		/// Re-reads the properties of the currently selected row, which getDeviceItemProperties
		/// treats as a device row by casting its Tag.
		/// </summary>
		private void refreshButton_Click(object sender, EventArgs e)
		{
			try
			{
				if(this._tpsTreeList != null)
				{
					Cursor.Current = Cursors.WaitCursor;
					this.getDeviceItemProperties(this._tpsTreeList.SelectedIndex);
				}
			}
			catch(GeneralException gex)
			{
				ExceptionHelp.HandleException(this, "refreshButton_Click", gex);
			}
			catch(Exception ex)
			{
				ExceptionHelp.HandleException(this, "refreshButton_Click", ex);
			}
			finally
			{
				// The wait cursor is reset in finally so it is cleared even when the property read
				// fails.
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Disposes the owned children once; the controller reference is only dropped, not
		/// disposed.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			try
			{
				if(!IsDisposed) 
				{ 
					if(disposing) 
					{
						this._dclController = null;
						 
						if(this._dclDevices != null)
						{
							// Devices is disposed here because the nested tree list only clears
							// its own reference to the same object.
							this._dclDevices.Dispose();
							this._dclDevices = null;
						}

						if(this._textBox != null)
						{
							this._textBox.Dispose();
							this._textBox = null;
						}

						if(this._tpsTreeList != null)
						{
							this._tpsTreeList.Dispose();
							this._tpsTreeList = null;
						}

						this._tpsRM = null;
					} 

					base.Dispose(disposing); 
				} 
			}
			catch(GeneralException gex)
			{
				ExceptionHelp.ReThrowException(this, "Dispose", gex);
			}
			catch(Exception ex)
			{
				ExceptionHelp.GenerateException(this, "Dispose", ex);
			}
		}

		void InitializeComponent()
		{

		}

		/// <summary>
		/// This function gets the properties of the selected device item
		/// </summary>
		private bool getDeviceItemProperties(int selIndex)
		{
			// Records whether any property line was written; the finally block uses it to decide
			// whether refresh becomes available.
			bool bValueExist = false;
			
			try
			{
				this._textBox.Text = string.Empty; 
				this._refreshButton.Enabled = false;

				// The row Tag must be a Device, as set by ExpandDevice; the properties come from
				// the shared Devices object.
				DeviceProperty[] prop = this._dclDevices.GetProperties((Device)this._tpsTreeList.Items[selIndex].Tag);
				string val = string.Empty;
				string unit = string.Empty;
										
				foreach (DeviceProperty item in prop)
				{
					if(item.ValueExist)
					{
						val = item.Value;
						unit = item.Unit;
					}
					else
					{
						// A property without a value is still listed, with the localised unknown
						// text and no unit.
						val = this._tpsRM.GetString("STBINFO_TXT_UNKNOWN");
						unit = string.Empty;
					}
					// Each property becomes one line such as "- Temperature: 40 C"; the
					// single-argument overload appends it without wrapping.
					this.AddPropertyItem(string.Format("- {0}: {1} {2}", item.Name, val, unit));
					bValueExist = true;
					val = string.Empty;
					unit = string.Empty;
				}
			}
			catch(GeneralException gex)
			{
				ExceptionHelp.ReThrowException(this, "getDeviceItemProperties", gex);
			}
			catch(Exception ex)
			{
				ExceptionHelp.GenerateException(this, "getDeviceItemProperties", ex);
			}
			finally
			{
				// Runs even after an exception, so refresh is re-enabled if at least one line was
				// written before the failure.
				if(bValueExist)
				{
					this._refreshButton.Enabled = true;
				}
			}

			// Reaching the end always yields true; callers ignore the result.
			return true;
		}

		/// <summary>
		/// This function gets the properties of the selected item
		/// </summary>
		private bool getItemProperties(int selIndex)
		{			
			// Stays true when a branch matched and becomes false only when the selected row fits
			// none of the branches.
			bool bResult = true;

			try
			{
				this._textBox.Text = string.Empty;

				this._refreshButton.Enabled = false;

                // Rows are matched first by the exact marker in sub-item 1, then by the first
                // localised label found in the row text; IndexOf > 0 works because every row text
                // starts with TreeSpaces, so a real match is never at index 0. The first matching
                // branch wins, so branch order matters.
                if (_tpsTreeList.SelectedItem.SubItems[1].Text == "DriveModule")
				{
                    Module module = (Module)_tpsTreeList.Items[selIndex].Tag;
                    // Adds an options leaf under the drive module row, with subtext ModuleOption
                    // and the module's option array as Tag, which the next branch reads when that
                    // leaf is selected.
                    _tpsTreeList.InsertTreeListItem(_tpsRM.GetString("STBINFO_TXT_OPTIONS2"), 2, "ModuleOption", module.Options);

                    ShowModule(module, false, true);
				}
                else if (_tpsTreeList.SelectedItem.SubItems[1].Text == "ModuleOption")
				{
					Option[] opt = (Option[])this._tpsTreeList.Items[selIndex].Tag;
					this.ShowOptions(opt, _optionLabel);
				}
                else if (_tpsTreeList.SelectedItem.Text.IndexOf(_tpsRM.GetString("STBINFO_TXT_CTRL_PROP")) > 0)
				{
					this.GetControllerProperties();
				}
                else if (_tpsTreeList.SelectedItem.Text.IndexOf(_tpsRM.GetString("STBINFO_TXT_SYS_PROP")) > 0)
				{	
					this.ShowSystemProperties();
				}
                else if (_tpsTreeList.SelectedItem.Text.IndexOf(_tpsRM.GetString("STBINFO_TXT_INST_SYS2")) > 0)
				{
					this.GetInstalledSystems();
				}
                else if (_tpsTreeList.SelectedItem.Text.IndexOf(_tpsRM.GetString("STBINFO_TXT_CONTROL_MODULE")) > 0)
                {
                    this.ShowInstalledModules(ModuleType.ControlModule);
                }
                else if (_tpsTreeList.SelectedItem.Text.IndexOf(_tpsRM.GetString("STBINFO_TXT_DRIVE_MODULES")) > 0)
				{
					// Each insert goes directly below the selected row, so walking the array
					// backwards leaves the modules listed in array order.
					if(this._dModules.Length > 0)
					{
						for (int i = this._dModules.Length - 1 ; i >= 0 ; i-- )
						{
                            _tpsTreeList.InsertTreeListItem(_dModules[i].Name, 0, "DriveModule", _dModules[i]);
						}
					}
				}
                else if (_tpsTreeList.SelectedItem.Text.IndexOf(_tpsRM.GetString("STBINFO_TXT_WAN")) > 0)
				{
					this.GetLANproperties();
				}
                else if (_tpsTreeList.SelectedItem.Text.IndexOf(_tpsRM.GetString("STBINFO_TXT_SERVICE_PORT")) > 0)
                {
                    this.GetServicePortProperties();
                }
                else if (_tpsTreeList.SelectedItem.Text.IndexOf(_tpsRM.GetString("STBINFO_TXT_ADD_OPTIONS")) > 0)
				{
					this.ShowInstalledOptions(OptionType.Additional);
				}
                else if (_tpsTreeList.SelectedItem.Text.IndexOf(_tpsRM.GetString("STBINFO_TXT_OPTIONS2")) > 0)
				{
					this.ShowInstalledOptions(OptionType.NotSet);
				}
				else
				{
					// Reached for rows such as the plain network connection entry, which only
					// expand and show no properties.
					bResult = false;
				}
            }
            catch (GeneralException gex)
            {
                ExceptionHelp.ReThrowException(this, "getItemProperties", gex);
            }
            catch (Exception ex)
            {
                ExceptionHelp.GenerateException(this, "getItemProperties", ex);
            }

            return bResult;
        }

        /// <summary>
		/// This function adds property information to the TextBox
		/// </summary>
		/// <param name="sName"></param>
		/// <param name="sValue"></param>
		private void AddPropertyItem(string sName, string sValue)
		{
			try
			{
				// Appends an optional name line, then the value indented by ValueSpaces; empty or
				// null name or value parts are skipped.
				int i = 0;
				if(sName != null && sName != string.Empty)
				{
					this._textBox.Text = this._textBox.Text + sName + "\r\n";
				}

				if(sValue != null && sValue != string.Empty)
				{
					StringBuilder sb = new StringBuilder(string.Empty);
					// Long values are split into 40-character chunks ending in a hyphen; the count
					// is length/42, so a 100-character value gives two chunks (0–39, 40–79) and a
					// final 20-character line, while a 41-character value stays on one line.
					for(i = 0; i < sValue.Length/42; i++)
					{
						sb.Append(ValueSpaces);
						sb.Append(sValue, i*40, 40);
						sb.Append("-\r\n");
					}

					sb.Append(ValueSpaces);
					// Writes whatever remains after the full chunks, always ending with a line
					// break.
					sb.Append(sValue, i * 40, sValue.Length - i * 40);
					sb.Append("\r\n");

					this._textBox.Text = this._textBox.Text + sb.ToString();
				}
			}
			catch(Exception ex)
			{
				ExceptionHelp.GenerateException(this, "AddPropertyItem", ex);
			}
		}

		private void AddPropertyItem(string sName)
		{
			try
			{
				// Appends the text as is, with no indentation or wrapping; a null name yields an
				// empty line.
				this._textBox.Text = this._textBox.Text + sName + "\r\n";
			}
			catch(Exception ex)
			{
				ExceptionHelp.GenerateException(this, "AddPropertyItem", ex);
			}
		}

		private void ShowSystemProperties()
		{
			try
			{
				string tmp = this._dclController.SystemName;
				this.AddPropertyItem(this._tpsRM.GetString("STBINFO_TXT_NAME"), tmp);

				tmp = SystemInfo.SerialNumber;
				
				this.AddPropertyItem(this._tpsRM.GetString("STBINFO_TXT_SERIAL_NO"), tmp);

				// The version is kept in a static field, so the first read from any instance is
				// reused by all later instances.
				if (_rwVersion == null)
				{
					_rwVersion = this._dclController.VersionName;
				}

				this.AddPropertyItem(this._tpsRM.GetString("STBINFO_TXT_RW_VERSION"), _rwVersion);
			}
			catch(GeneralException gex)
			{
				ExceptionHelp.ReThrowException(this, "ShowSystemProperties", gex);
			}
			catch(Exception ex)
			{
				ExceptionHelp.GenerateException(this, "ShowSystemProperties", ex);
			}
		}
		
        /// <summary>
        /// Writes the same system name and serial number lines as ShowSystemProperties, without the
        /// version.
        /// </summary>
        private void ShowModuleProperties()
        {
            try
            {
                string tmp = this._dclController.SystemName;
                this.AddPropertyItem(this._tpsRM.GetString("STBINFO_TXT_NAME"), tmp);

                tmp = SystemInfo.SerialNumber;

                this.AddPropertyItem(this._tpsRM.GetString("STBINFO_TXT_SERIAL_NO"), tmp);
            }
            catch (GeneralException gex)
            {
                ExceptionHelp.ReThrowException(this, "ShowSystemProperties", gex);
            }
            catch (Exception ex)
            {
                ExceptionHelp.GenerateException(this, "ShowSystemProperties", ex);
            }
        }

		/// <summary>
		/// This function gets the Installed Options in current System
		/// </summary>
		private void ShowInstalledOptions(OptionType type)
		{
			try
			{
				string label;
				// Additional options use their own label and read call; every other type uses the
				// cached options label and the general installed-options read.
				if(type == OptionType.Additional)
				{
					label = this._tpsRM.GetString("STBINFO_TXT_ADD_OPTIONS");
				} 
				else
				{
					label = this._optionLabel;
				}

				Option[] instOpt;
				if(type == OptionType.Additional)
				{
					SystemInfo.GetInstalled_AdditionalOptions(type, out instOpt);
				}
				else
				{
					SystemInfo.GetInstalledOptions(type, out instOpt);
				}
				
				this.ShowOptions(instOpt, label);
			}
			catch(GeneralException gex)
			{
				ExceptionHelp.ReThrowException(this, "GetInstalledOptions", gex);
			}
			catch(Exception ex)
			{
				ExceptionHelp.GenerateException(this, "GetInstalledOptions", ex);
			}		
		}

		private void ShowOptions(Option[] options, string label)
		{
			try
			{
				// A null array writes nothing, not even the label; an empty array writes only the
				// label.
				if(options != null)
				{
                    AddPropertyItem(label);

					foreach(Option opt in options)
					{
						ShowOption(opt, string.Empty);
					}
				}
			}
			catch(GeneralException gex)
			{
				ExceptionHelp.ReThrowException(this, "ShowOptions", gex);
			}
			catch(Exception ex)
			{
				ExceptionHelp.GenerateException(this, "ShowOptions", ex);
			}
		}

		private void ShowOption(Option option, string prefix)
		{
			try
			{
				// An empty prefix becomes ValueSpaces, and AddPropertyItem indents values again,
				// so option names appear with two levels of spacing; nested calls reuse the same
				// prefix, so deeper levels are not indented further.
				if(String.IsNullOrEmpty(prefix))
				{
					prefix = ValueSpaces;
				}

				// Group options print their name and recurse into sub-options; options of any type
				// other than group or Additional print nothing.
				if(option.Type == OptionType.options)
				{
					//Add option name (option group)
					AddPropertyItem(string.Empty, prefix + option.Name);
					
					//Add sub option
					Option[] subOpt = option.SubOptions;
					foreach(Option sub in subOpt)
					{
						ShowOption(sub, prefix);
					}
				}
				else if(option.Type == OptionType.Additional)
				{
					// The version word is the version label with its first character removed,
					// trimmed and lowercased, so a label " Version" would give "version" after the
					// option name.
					string optionInfo = string.Format("-{0} {1}", option.Name, 
						this._versionLabel.Substring(1, this._versionLabel.Length - 1).Trim().ToLower());
					//Add option name
					AddPropertyItem(string.Empty, optionInfo);
					//Add option version
					AddPropertyItem(string.Empty, prefix + option.VersionInfo);

					//Add sub option
					Option[] subOpt = option.SubOptions;
					foreach(Option sub in subOpt)
					{
						ShowOption(sub, prefix);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelp.GenerateException(this, "ShowOption", ex);
            }
        }

        private void ShowModule(Module item, bool showAll, bool includeName)
        {
            try
            {
                // Writes the module name line only when asked; options are written only when
                // showAll is true.
                if (includeName) {
                    AddPropertyItem(_nameLabel, item.Name);
                }

                if (showAll)
                {
                    ShowOptions(item.Options, _optionLabel);
                }
            }
            catch (GeneralException gex)
            {
                ExceptionHelp.ReThrowException(this, "ShowModule", gex);
            }
            catch (Exception ex)
            {
                ExceptionHelp.GenerateException(this, "ShowModule", ex);
            }
        }

		private void ShowInstalledModules(ModuleType type)
		{
            bool showName = true;
			try
			{
                Module[] modules;

                // Control modules are listed with the name flag cleared, drive modules with it
                // set; neither call asks for options.
                if (type == ModuleType.ControlModule)
                {
                    modules = _cModules;
                    showName = false;
                }
                else
                {
                    modules = _dModules;
                }

				if(modules.Length > 0)
				{
					foreach(Module mod in modules)
					{
						ShowModule(mod, false, showName);
					}
				}
			}
			catch(GeneralException gex)
			{
				ExceptionHelp.ReThrowException(this, "ShowInstalledModules", gex);
			}
			catch(Exception ex)
			{
				ExceptionHelp.GenerateException(this, "ShowInstalledModules", ex);
			}
		}

		/// <summary>
		/// This function gets the controller properties (current system, boot app)
		/// </summary>
		private void GetControllerProperties()
		{
			try
			{
				// Name and id are written first; AddPropertyItem skips empty values but still
				// writes their labels.
				this.AddPropertyItem(this._nameLabel, _dclController.Name);

				this.AddPropertyItem(this._idLabel, _dclController.Id);

				string tmp = this._dclController.SystemName;
				// A null system name becomes empty so the label line is still written.
				if(tmp == null)
				{
					tmp = string.Empty;
				}
				this.AddPropertyItem(this._tpsRM.GetString("STBINFO_TXT_CURRENT_SYS"), tmp);

                string bootApp = this._dclController.VersionName;
                // The boot application line appears only when the version name is non-empty.
                if (!string.IsNullOrEmpty(bootApp))
                {
                    this.AddPropertyItem(this._tpsRM.GetString("STBINFO_TXT_CURRENT_BOOTAPP"), bootApp);
                }
            }
            catch (GeneralException gex)
            {
                ExceptionHelp.ReThrowException(this, "GetControllerProperties", gex);
            }
            catch (Exception ex)
            {
                ExceptionHelp.GenerateException(this, "GetControllerProperties", ex);
            }
        }

		/// <summary>
		/// This function gets the installed systems
		/// </summary>
		private void GetInstalledSystems()
		{
			try
			{
				// A null array gives one label plus the localised "no system" value; an empty
				// array gives only the heading.
				string[] names = this._dclController.InstalledSystems;

				if(names != null)
				{
					this.AddPropertyItem(this._tpsRM.GetString("STBINFO_TXT_INST_SYS"));

					foreach(string name in names)
					{
						this.AddPropertyItem(string.Empty, name);
					}
				}
				else
				{
					// Written as name/value, so the "no system" text appears indented under the
					// heading.
					this.AddPropertyItem(this._tpsRM.GetString("STBINFO_TXT_INST_SYS"), this._tpsRM.GetString("STBINFO_TXT_NO_SYS_INST"));
				}
            }
            catch (GeneralException gex)
            {
                ExceptionHelp.ReThrowException(this, "GetInstalledSystems", gex);
            }
            catch (Exception ex)
            {
                ExceptionHelp.GenerateException(this, "GetInstalledSystems", ex);
            }
		}

		/// <summary>
		/// This function gets the LAN properties
		/// </summary>
		private void GetLANproperties()
		{
			try
			{
				string methodStr = string.Empty;
				IPMethod method = _dclController.IPConfiguration;
				// Any IP method value outside these three cases leaves the text empty, so only the
				// method label is shown.
				switch(method)
				{
					case IPMethod.None:
						methodStr = this._tpsRM.GetString("STBINFO_TXT_NONE");
						break;
					case IPMethod.Fixed:
						methodStr = this._tpsRM.GetString("STBINFO_TXT_IP_FIX");
						break;
					case IPMethod.Dhcp:
						methodStr = this._tpsRM.GetString("STBINFO_TXT_IP_DHCP");
						break;
				}
				this.AddPropertyItem(this._tpsRM.GetString("STBINFO_TXT_IP_METHOD"), methodStr);

				// Address, mask and gateway are read and shown only when the controller reports an
				// IP method other than None.
				if(method != IPMethod.None)
				{
					string ipAddrStr = string.Empty;
					string subMaskStr = string.Empty;
					string gateWayStr = string.Empty;
					_dclController.GetIPSettings(ref ipAddrStr, ref subMaskStr, ref gateWayStr);
					
					this.AddPropertyItem(this._tpsRM.GetString("STBINFO_TXT_IP_ADDRESS"), ipAddrStr);
					this.AddPropertyItem(this._tpsRM.GetString("STBINFO_TXT_SUBNET_MASK"), subMaskStr);
					this.AddPropertyItem(this._tpsRM.GetString("STBINFO_TXT_DEFAULT_GATEWAY"), gateWayStr);
				}
            }
            catch (GeneralException gex)
            {
                ExceptionHelp.ReThrowException(this, "GetLANproperties", gex);
            }
            catch (Exception ex)
            {
                ExceptionHelp.GenerateException(this, "GetLANproperties", ex);
            }
		}

        private void GetServicePortProperties()
        {
            try
            {
                // Shows fixed literal address and mask values and the localised none text for the
                // gateway, without querying the controller.
                AddPropertyItem(_tpsRM.GetString("STBINFO_TXT_IP_ADDRESS"), "192.168.125.1");
                AddPropertyItem(_tpsRM.GetString("STBINFO_TXT_SUBNET_MASK"), "255.255.255.0");
                AddPropertyItem(_tpsRM.GetString("STBINFO_TXT_DEFAULT_GATEWAY"), _tpsRM.GetString("STBINFO_TXT_NONE"));
            }
            catch (GeneralException gex)
            {
                ExceptionHelp.ReThrowException(this, "GetServicePortProperties", gex);
            }
            catch (Exception ex)
            {
                ExceptionHelp.GenerateException(this, "GetServicePortProperties", ex);
            }
        }

		/// <summary>
		/// Drives the tree: a plus row (image 0) expands and shows its properties, a minus row
		/// (image 1) collapses, a dot row (image 2) only shows its properties. Layout is suspended
		/// for the whole change and resumed in finally.
		/// </summary>
		private void Treelist_Click(object sender, System.EventArgs e)
		{	
			bool expanded = false;
			int selectBefore = 0;

			try
			{
				this.SuspendLayout();

				this._textBox.Text= string.Empty; 
				this._refreshButton.Enabled = false;

                // Records the last collapsed row before the click changes any images; it is
                // compared with the selection after expansion.
                for (int i = 0; i < _tpsTreeList.Items.Count; i++)
                {
                    if (this._tpsTreeList.Items[i].ImageIndex == 0)
                    {
                        selectBefore = i;
                    }
                }

				// The image index doubles as the row state, matching the ImageIndexes enum in the
				// nested list class.
				switch(this._tpsTreeList.SelectedItem.ImageIndex)
				{
					case 0:
						this._tpsTreeList.SelectedItem.ImageIndex = 1;
						this._tpsTreeList.Expand(this._tpsTreeList.SelectedIndex);

						// Device rows carry the marker " Device" with a leading space, so IndexOf
						// returns 1 and the test passes; other rows go through getItemProperties.
						if(this._tpsTreeList.SelectedItem.SubItems[1].Text.IndexOf("Device") > 0)
						{
							getDeviceItemProperties(this._tpsTreeList.SelectedIndex);
						}
						else
						{
							getItemProperties(this._tpsTreeList.SelectedIndex);
						}

						// With MaxItems 11 the list scrolls by two once the selection is more than
						// nine rows below the scroll position, for example selection 15 with
						// scroll index 5, so new children become visible.
						if(this._tpsTreeList.SelectedIndex - this._tpsTreeList.CurrentScrollIndex > MaxItems - 2)
						{
							this._tpsTreeList.ScrollDown(2);
						}

						this._textBox.Invalidate();
						expanded = true;
						break;
					case 1:
						this._tpsTreeList.SelectedItem.ImageIndex = 0;
						this._tpsTreeList.Collapse(this._tpsTreeList.SelectedIndex); 
						break;
					case 2:
						if(this._tpsTreeList.SelectedItem.SubItems[1].Text.IndexOf("Device") > 0)
						{
							getDeviceItemProperties(this._tpsTreeList.SelectedIndex);
						}
						else
						{
							getItemProperties(this._tpsTreeList.SelectedIndex);
						}
						this._textBox.Invalidate();
						break;
					default:
						break;
				}

                // When the expanded row was the last collapsed row and the list holds more than
                // MaxItems rows, it is moved to the top so its children fit below it.
                if (expanded && this._tpsTreeList.SelectedIndex == selectBefore && this._tpsTreeList.Items.Count > MaxItems)
                {
                    this._tpsTreeList.TopItemIndex = this._tpsTreeList.SelectedIndex;
                }
			}
			catch(Exception ex)
			{
				ExceptionHelp.HandleException(this, "Treelist_Click", ex);
			}
			finally
			{
				this.ResumeLayout();
			}
		}

        /// <summary>
        /// A flat list view made to act like a tree: parent-child relation is only Level plus
        /// position, and the expand/collapse icons are painted over the rows.
        /// </summary>
        private class TpsCtrlInfoTreeList : ListView
        {
            /// <summary>
            /// Values match the ImageIndex set on each row: 0 collapsed, 1 expanded, 2 leaf.
            /// </summary>
            internal enum ImageIndexes
            {
                plusImage,
                minusImage,
                dotImage,
            } 

            TpsResourceManager _tpsRM;
            Devices _dclDevices;

            Image _plusIcon;
            Image _minusIcon;
            Image _dotIcon;
		
			/// <summary>
			/// Loads the three icons, adds the two general top-level rows, then appends the
			/// top-level devices; layout stays suspended until finally.
			/// </summary>
			public TpsCtrlInfoTreeList(Devices devices)
            {
                try
                {
                    this.SuspendLayout();

                    //get image
                    _tpsRM = new TpsResourceManager();
                    _plusIcon = _tpsRM.GetImage("tree-plus.png");
                    _minusIcon = _tpsRM.GetImage("tree-minus.png");
                    _dotIcon = _tpsRM.GetImage("tree-dot.png");

                    this._dclDevices = devices;

                    // basic info
                    this.AddTreeListItem(_tpsRM.GetString("STBINFO_TXT_CTRL_PROP"), 0, "general", null);
                    this.AddTreeListItem(_tpsRM.GetString("STBINFO_TXT_SYS_PROP"), 0, "general", null);

                    // An index of -1 makes ExpandDevice read root devices and append them as
                    // top-level rows instead of inserting below a selection.
                    this.ExpandDevice(-1);
                }
                catch (GeneralException gex)
                {
                    ExceptionHelp.ReThrowException(this, "TpsCtrlInfoTreeList", gex);
                }
                catch (Exception ex)
                {
                    ExceptionHelp.GenerateException(this, "TpsCtrlInfoTreeList", ex);
                }
                finally
                {
                    this.ResumeLayout();
                }
            }

            /// <summary>
            /// Only drops the shared Devices reference because the outer control owns and disposes
            /// it; the images are left to the base class.
            /// </summary>
            protected override void Dispose(Boolean disposing)
            {
                try
                {
                    if (!IsDisposed)
                    {
                        if (disposing)
                        {
                            _tpsRM = null;

                            if (this._dclDevices != null)
                            {
                                this._dclDevices = null;
                            }
                        }
                        base.Dispose(disposing);
                    }
                }
                catch (GeneralException gex)
                {
                    ExceptionHelp.ReThrowException(this, "Dispose", gex);
                }
                catch (Exception ex)
                {
                    ExceptionHelp.GenerateException(this, "Dispose", ex);
                }
            }

			/// <summary>
			/// Expands a category section.
			/// </summary>
			/// <param name="selIndex">Index of category.</param>
			public void Expand(int selIndex)
			{
				try
				{
                    // Children depend on the selected row, not on selIndex: devices are read from
                    // Devices, while fixed category rows are inserted below it. With subCount 0
                    // each insert lands directly under the parent, so later inserts appear above
                    // earlier ones, e.g. the network entry shows above installed systems.
                    if (this.SelectedItem.SubItems[1].Text.IndexOf("Device") > 0)
					{
						this.ExpandDevice(this.SelectedIndex);
					}
                    else if (this.SelectedItem.Text.IndexOf(_tpsRM.GetString("STBINFO_TXT_CTRL_PROP")) > 0)
					{
                        this.InsertTreeListItem(_tpsRM.GetString("STBINFO_TXT_INST_SYS2"), 2, "general", null);
                        this.InsertTreeListItem(_tpsRM.GetString("STBINFO_TXT_NETWORK_CONN"), 0, "general", null);
					}
                    else if (this.SelectedItem.Text.IndexOf(_tpsRM.GetString("STBINFO_TXT_SYS_PROP")) > 0)
					{
                        this.InsertTreeListItem(_tpsRM.GetString("STBINFO_TXT_ADD_OPTIONS"), 2, "AdditionalOptions", null);
                        this.InsertTreeListItem(_tpsRM.GetString("STBINFO_TXT_DRIVE_MODULES"), 0, "general", null);
                        this.InsertTreeListItem(_tpsRM.GetString("STBINFO_TXT_CONTROL_MODULE"), 0, "general", null);
					}
                    else if (this.SelectedItem.Text.IndexOf(_tpsRM.GetString("STBINFO_TXT_ROBOT_WARE")) > 0)
					{
                        this.InsertTreeListItem(_tpsRM.GetString("STBINFO_TXT_OPTIONS2"), 2, "general", null);
					}
                    else if (this.SelectedItem.Text.IndexOf(_tpsRM.GetString("STBINFO_TXT_CONTROL_MODULE")) > 0)
					{
                        this.InsertTreeListItem(_tpsRM.GetString("STBINFO_TXT_OPTIONS2"), 2, "ControlModuleOptions", null);
					}
                    else if (this.SelectedItem.Text.IndexOf(_tpsRM.GetString("STBINFO_TXT_DRIVE_MODULES")) <= 0 && this.SelectedItem.Text.IndexOf(_tpsRM.GetString("STBINFO_TXT_NETWORK_CONN")) > 0)
					{
                        // The leading check excludes rows whose text also contains the
                        // drive-modules label before matching the network connection label.
                        this.InsertTreeListItem(_tpsRM.GetString("STBINFO_TXT_WAN"), 2, "general", null);
                        this.InsertTreeListItem(_tpsRM.GetString("STBINFO_TXT_SERVICE_PORT"), 2, "general", null);
					}

					this.Invalidate();
				}
				catch(GeneralException gex)
				{
					ExceptionHelp.ReThrowException(this, "Expand", gex);
				}
				catch(Exception ex)
				{
					ExceptionHelp.GenerateException(this, "Expand", ex);
				}
			}

			/// <summary>
			/// Collapses a category section
			/// </summary>
			public void Collapse(int selIndex)
			{
				try
				{
					// Removes the run of rows deeper than the selected row: the recursion walks to
					// the last deeper row, then each level removes its next row on the way back,
					// so rows go from the end back to selIndex+1. Recursion depth equals the
					// number of rows removed.
					if(selIndex+1 < this.Items.Count && ((TpsCtrlInfoTreeListViewItem)this.SelectedItem).Level < ((TpsCtrlInfoTreeListViewItem)this.Items[selIndex+1]).Level)
					{
						Collapse(selIndex+1);
						Items.RemoveAt(selIndex + 1);
					}
				}
				catch(Exception ex)
				{
					ExceptionHelp.GenerateException(this, "Collapse", ex);
				}
			}

			/// <summary>
			/// Expands devices.
			/// </summary>
			private void ExpandDevice(int selIndex)
			{
				try
				{
					Device[] devices;
					// -1 reads root devices, otherwise the children of the device stored in the
					// Tag of the given row.
					if(selIndex == -1)
					{
						devices = this._dclDevices.GetDevices();
					}
					else
					{
						devices = this._dclDevices.GetDevices((Device)this.Items[selIndex].Tag);
					}

					int iCount = 0;
					for(int i = 0; i < devices.Length; i++)
					{
						Device item = devices[i];
						Device[] subDevices = this._dclDevices.GetDevices(item);
						// Devices with children get the plus image and can expand; others get the
						// dot image. Internal devices are skipped in both paths.
						int index = 2;
						if(subDevices.Length > 0)
						{
							index = 0;
						}
						if(selIndex == -1)
						{
							//first load
							if(!item.Internal)
							{
								this.AddTreeListItem(item.Name, index, " Device", item);
							}
						}
						else
						{
							if(!item.Internal)
							{
								// iCount offsets each insert past the devices already inserted, so
								// children keep the order returned by GetDevices.
								this.InsertTreeListItem(item.Name, index, " Device", item, iCount);
								iCount++;
							}
						}
					}
				}
				catch(GeneralException gex)
				{
					ExceptionHelp.ReThrowException(this, "ExpandDevice", gex);
				}
				catch(Exception ex)
				{
					ExceptionHelp.GenerateException(this, "ExpandDevice", ex);
				}
			}

			/// <summary>
			/// Inserts a new item below the selected
			/// </summary>
			/// <param name="sName">Text value of the item.</param>
			/// <param name="imageIndex">Index of the image-list to use.</param>
			internal void InsertTreeListItem(string sName, int imageIndex, string subtext, object Tag)
			{
                // Inserts directly below the selected row; a selection must exist because its
                // Level and index are read.
                this.InsertTreeListItem(sName, imageIndex, subtext, Tag, 0);
			}

            internal void InsertTreeListItem(string sName, int imageIndex, string subtext, object Tag, int subCount)
            {
                try
                {
                    // Indentation is TreeSpaces plus one SubSpaces per level up to the new level,
                    // so a child of a top-level row gets one SubSpaces and a grandchild two.
                    StringBuilder spaces = new StringBuilder(TpsCtrlInfo.TreeSpaces);
                    for (int i = ((TpsCtrlInfoTreeListViewItem)this.SelectedItem).Level; i >= 0; i--)
                    {
                        spaces.Append(TpsCtrlInfo.SubSpaces);
                    }
                    spaces.Append(sName);

                    TpsCtrlInfoTreeListViewItem item = new TpsCtrlInfoTreeListViewItem(spaces.ToString());
                    ListViewSubItem subitem = new ListViewSubItem();
                    subitem.Text = subtext;
                    item.SubItems.Add(subitem);

                    item.Level = ((TpsCtrlInfoTreeListViewItem)this.SelectedItem).Level + 1;
                    item.ImageIndex = imageIndex;
                    item.Tag = Tag;

                    // subCount shifts the position past siblings already inserted in the same
                    // pass.
                    this.Items.Insert(this.SelectedIndex + 1 + subCount, item);
                }
                catch (Exception ex)
                {
                    ExceptionHelp.GenerateException(this, "InsertTreeListItem", ex);
                }
            }

			/// <summary>
			/// Adds a new top level item.
			/// </summary>
			/// <param name="sName">Text of the item.</param>
			/// <param name="imageIndex">Index of start image.</param>
			private void AddTreeListItem(string sName, int imageIndex, string subtext, object Tag)
			{
				try
				{
					// Top-level rows get only TreeSpaces, which keeps the label matches at an
					// index above zero.
					TpsCtrlInfoTreeListViewItem item = new TpsCtrlInfoTreeListViewItem(TpsCtrlInfo.TreeSpaces + sName);
                    ListViewSubItem subitem = new ListViewSubItem();
                    subitem.Text = subtext;
					item.SubItems.Add(subitem);
					item.Level = 0;
					item.ImageIndex = imageIndex;
					item.Tag = Tag;
					this.Items.Add(item);
				}
				catch(Exception ex)
				{
					ExceptionHelp.GenerateException(this, "AddTreeListItem", ex);
				}
			}

			/// <summary>
			/// Draws the images
			/// </summary>
			protected override void OnPaint(PaintEventArgs pe)
			{
				try
				{
					// Draws the state icon of each row from the top visible row down, after the
					// normal list painting.
					base.OnPaint(pe);
				
					Image	image = _plusIcon;
					Rectangle rect = new Rectangle(0, 0, 0, 0);

					ImageAttributes imgAttr = new ImageAttributes();
					// Magenta pixels in the icons become transparent.
					imgAttr.SetColorKey(Color.Magenta,Color.Magenta);
					
					foreach(TpsCtrlInfoTreeListViewItem item in Items)
					{
						if(this.TopItem.Index <= item.Index)
						{
							switch((ImageIndexes)item.ImageIndex)
							{
								case ImageIndexes.plusImage:
									image = _plusIcon;
									break;
								case ImageIndexes.minusImage:
									image = _minusIcon;
									break;
								case ImageIndexes.dotImage:
									image = _dotIcon;
									break;
							}

							// Icons are indented 10 pixels per level and rows are taken as 32
							// pixels tall: a level-1 row three rows below the top is drawn at x
							// 12, y 99.
							int x = item.Level * 10 + 2;
							int y = (item.Index - this.TopItem.Index) * 32 + 3;

							rect.X = x;
							rect.Y = y;
							rect.Width = image.Width;
							rect.Height = image.Height;
                            
							pe.Graphics.DrawImage(image,
								rect,
								0,
								0,
								image.Width,
								image.Height,
								GraphicsUnit.Pixel,
								imgAttr);
						}
					}
				}
				catch(Exception ex)
				{
					ExceptionHelp.GenerateException(this, "OnPaint", ex);
				}
			}
            
        }

        private class TpsCtrlInfoTreeListViewItem : ListViewItem
        {
            /// <summary>
            /// Depth of the row in the tree; top-level rows use 0 and inserted rows their parent's
            /// Level plus one.
            /// </summary>
            public int Level
            {
                get
                {
                    return this._level;
                }
                set
                {
                    this._level = value;
                }
            }
            /// <summary>
            /// Rows never given a level keep -1.
            /// </summary>
            private int _level = -1;


            public TpsCtrlInfoTreeListViewItem(string name)
                : base(name)
            {
            }

        }

        /// <summary>
        /// Indentation strings used for value lines, for the start of every tree row and for each
        /// tree level.
        /// </summary>
        internal const string ValueSpaces = "   ";
        internal const string TreeSpaces = "      ";
        internal const string SubSpaces = "   ";
        /// <summary>
        /// Number of rows treated as visible at once; used for the scroll thresholds in
        /// Treelist_Click.
        /// </summary>
        internal const int MaxItems = 11;

        TextBox _textBox;
        Button _refreshButton;
        TpsCtrlInfoTreeList _tpsTreeList;
        TpsResourceManager _tpsRM;
        Controller _dclController;
        Devices _dclDevices;
        string _nameLabel;
        string _idLabel;
        string _keyLabel;
        string _versionLabel;
        string _optionLabel;
        internal Module[] _dModules;
        Module[] _cModules;

        /// <summary>
        /// Static, so the version read by the first ShowSystemProperties call is shared by all
        /// instances of this control.
        /// </summary>
        static string _rwVersion = null;
    }
}
