/*
 * Shows a project's attachments in a read-only grid with a details pane, and lets the user embed
 * files, link files by their original path, or remove entries. Embedded files are copied into the
 * attachments folder under ProjectTempPath and renamed if the name is taken. The attachments list
 * is the model and attachmentTable is the grid's data source, and removal relies on row i of the
 * table describing attachments[i]. Entering a row stores its index and refreshes the details. Each
 * add or remove sets Modified, which raises DataModifiedEvent only after OnLoad has cleared the
 * loading flag.
 */
namespace MelteRel.ApplicationBase.Common.Views
{
	using MelteRel.ApplicationBase.Common.Helpers;
	using MelteRel.ApplicationBase.Common.Properties;
	using MelteRel.ApplicationBase.Interface.ProjectManagement;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Data;
	using System.Drawing;
	using System.IO;
	using System.Windows.Forms;

	/// <summary>
	/// This class inherits from <see cref="UserControl"/> to implement the
	/// Attachment dialog used in the project properties.
	/// </summary>
	public class Attachments : UserControl
	{
		#region Fields

		/// <summary>
		/// Index of the grid row last entered, taken from RowEnter; ShowDetails treats -1 as no
		/// selection and resets values past the end of the list to 0.
		/// </summary>
		private int m_SelectedRow;
		/// <summary>
		/// Model returned by ProjectAttachments; the add handlers append to it and to
		/// attachmentTable in step so both keep the same order.
		/// </summary>
		private List<AttachmentInfo> attachments = new List<AttachmentInfo>();
		/// <summary>
		/// Grid data source with the IMG, NAME and PATH columns added in the constructor; the
		/// hidden PATH cell is how removal finds the matching attachment.
		/// </summary>
		private DataTable attachmentTable = new DataTable();
		private bool modified;
		/// <summary>
		/// Suffix counter for CheckAndGetPath: it is incremented for each name clash and reset to 0
		/// once a free path is returned.
		/// </summary>
		private int index;
		/// <summary>
		/// Stays true until OnLoad runs outside design mode; while it is true the Modified setter
		/// drops every write, so neither the flag nor DataModifiedEvent can change before load.
		/// </summary>
		private bool loading = true;

		private IContainer components;
		private DataGridView dgvAttachment;
		private Panel panel2;
		private Label label10;
		private Label label2;
		private Label label6;
		private Label label4;
		private Label label1;
		private Button btnRemove;
		private Button btnAttachLink;
		private Button btnAttachFile;
		private TextBox lblAttachmentType;
		private TextBox lblLocation;
		private TextBox lblSize;
		private TextBox lblName;
		private TextBox lblMediaType;
		private ToolTip toolTip1;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Attachments"/> class.
		/// </summary>
		public Attachments()
		{
			this.InitializeComponent();
			// The column order IMG, NAME, PATH matches the argument order of every Rows.Add call
			// in this class.
			this.attachmentTable.Columns.Add("IMG", typeof(Image));
			this.attachmentTable.Columns.Add("NAME", typeof(string));
			this.attachmentTable.Columns.Add("PATH", typeof(string));
		}

		#endregion

		#region Public Events

		/// <summary>
		/// Raised with a null sender and EventArgs.Empty each time Modified is set to true after
		/// loading; setting it to false raises nothing.
		/// </summary>
		public event EventHandler DataModifiedEvent;

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets as to whether the data is modified or not.
		/// </summary>
		public bool Modified
		{
			get
			{
				return this.modified;
			}

			set
			{
				// A write made before load is discarded, so setting true at that point leaves
				// Modified false.
				if (!this.loading)
				{
					this.modified = value;
					if (this.modified && this.DataModifiedEvent != null)
					{
						this.DataModifiedEvent(null, EventArgs.Empty);
					}
				}
			}
		}

		/// <summary>
		/// The getter returns the live list, so callers see later adds and removes made through the
		/// buttons.
		/// </summary>
		public List<AttachmentInfo> ProjectAttachments
		{
			get
			{
				return this.attachments;
			}

			set
			{
				// Appends to the existing list instead of replacing it; grid rows are then built
				// for every entry the list holds after the append.
				this.attachments.AddRange(value);
				foreach (AttachmentInfo item in this.attachments)
				{
					// An existing file shows its own icon when one can be extracted; a missing
					// file gets the not-found image.
					if (File.Exists(item.Path))
					{
						// Adding the icon to a 32-bit ImageList and reading Images[0] gives an
						// Image for the IMG column; if no icon was extracted the not-found image
						// is used.
						ImageList imageList = new ImageList();
						imageList.ColorDepth = ColorDepth.Depth32Bit;
						Icon icon = Utility.ExtractIconFromFile(item.Path);
						if (icon != null)
						{
							imageList.Images.Add(icon);
						}

						this.attachmentTable.Rows.Add(imageList.Images.Count > 0 ? imageList.Images[0] : Resources.Image_Command_ApplicationNotFound, Path.GetFileName(item.Path), item.Path);

					}
					else
					{
						this.attachmentTable.Rows.Add(Resources.Image_Command_ApplicationNotFound, Path.GetFileName(item.Path), item.Path);
					}
				}

				// Rebinding and calling ShowDetails refresh the details pane for the current
				// selection.
				this.dgvAttachment.DataSource = this.attachmentTable;
				this.ShowDetails();
			}
		}

		/// <summary>
		/// Gets or sets the Project temporary path, where the embed 
		/// attachment copies the file.
		/// </summary>
		public string ProjectTempPath { get; set; }
		#endregion

		#region Private Properties

		/// <summary>
		/// Sets the attachment type eg. linked or embedded
		/// </summary>
		private string AttachType
		{
			set
			{
				this.lblAttachmentType.Text = value;
			}
		}

		/// <summary>
		/// Sets the file location
		/// </summary>
		private string FileLocation
		{
			set
			{
				this.lblLocation.Text = value;
				// The tooltip carries the full text only when the measured text is wider than the
				// box, for example a path measuring 300 px in a 200 px box; otherwise it is
				// cleared so a tooltip left by an earlier, longer path does not remain.
				if (TextRenderer.MeasureText(this.lblLocation.Text, this.lblLocation.Font).Width > this.lblLocation.Width)
				{
					this.toolTip1.SetToolTip(this.lblLocation, this.lblLocation.Text);
				}
				else
				{
					this.toolTip1.SetToolTip(this.lblLocation, string.Empty);
				}
			}
		}

		/// <summary>
		/// Sets the flag which indicates whether the file location
		/// section must me enabled
		/// </summary>
		private bool FileLocationEnable
		{
			set
			{
				// Shows or hides the location box together with its caption label.
				this.lblLocation.Visible = value;
				this.label10.Visible = value;
			}
		}

		/// <summary>
		/// Sets the file name
		/// </summary>
		private string FileName
		{
			set
			{
				this.lblName.Text = value;
				// Uses the same width rule as FileLocation to decide whether the name needs a
				// tooltip.
				if (TextRenderer.MeasureText(this.lblName.Text, this.lblName.Font).Width > this.lblName.Width)
				{
					this.toolTip1.SetToolTip(this.lblName, this.lblName.Text);
				}
				else
				{
					this.toolTip1.SetToolTip(this.lblName, string.Empty);
				}
			}
		}

		/// <summary>
		/// Sets the size of the file as string
		/// </summary>
		private string FileSize
		{
			set
			{
				this.lblSize.Text = value;
			}
		}

		/// <summary>
		/// Sets the media type as string
		/// </summary>
		private string MediaType
		{
			set
			{
				this.lblMediaType.Text = value;
			}
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Overrides the on load method to set the
		/// column with and the visibility of the path column
		/// </summary>
		/// <param name="e">The event arguments</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// In the designer the column tweaks are skipped and loading stays true.
			if (this.DesignMode)
			{
				return;
			}

			// The IMG and PATH columns are generated from the bound table, so this expects the
			// table to be the grid's DataSource by the time the control loads.
			this.dgvAttachment.Columns["IMG"].Width = 40;
			this.dgvAttachment.Columns["PATH"].Visible = false;
			// From here on, writes to Modified take effect.
			this.loading = false;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}

			base.Dispose(disposing);
		}

		#endregion

		#region Private Methods
		
		/// <summary>
		/// Clears the attachment details
		/// </summary>
		private void ClearAttachmentDetails()
		{
			this.FileName = string.Empty;
			this.FileSize = string.Empty;
			this.MediaType = string.Empty;
			this.AttachType = string.Empty;
			this.FileLocation = string.Empty;
			// Clearing the details shows the location row again with empty text.
			this.FileLocationEnable = true;
		}

		/// <summary>
		/// Shows the details of the attachment
		/// </summary>
		private void ShowDetails()
		{
			try
			{
				// Remove is enabled only while at least one attachment exists.
				this.btnRemove.Enabled = this.attachments.Count > 0;
				// Clamps a stale index left by an earlier removal; for example, index 3 with 3
				// entries left becomes 0.
				if (this.m_SelectedRow >= this.attachments.Count)
				{
					this.m_SelectedRow = 0;
				}

				// Details are read from the attachments list by index rather than from the grid
				// row itself.
				if (!(this.m_SelectedRow == -1) & this.attachments.Count > 0)
				{
					this.FileName = Path.GetFileName(this.attachments[this.m_SelectedRow].Path);
					this.FileSize = Utility.GetFileSize(this.attachments[this.m_SelectedRow].Path);
					this.MediaType = this.attachments[this.m_SelectedRow].ContentType;
					this.AttachType = this.attachments[this.m_SelectedRow].AttachmentType.ToString();
					// Only links show a location: the parent folder when the file exists,
					// otherwise the not-found message; embedded entries get empty text and the row
					// is hidden.
					this.FileLocation = this.attachments[this.m_SelectedRow].AttachmentType == AttachmentType.Link ? File.Exists(this.attachments[this.m_SelectedRow].Path) ? Path.GetDirectoryName(this.attachments[this.m_SelectedRow].Path) : Resources.Message_FileNotFound : string.Empty;
					this.FileLocationEnable = this.attachments[this.m_SelectedRow].AttachmentType == AttachmentType.Link;
				}
				else
				{
					this.ClearAttachmentDetails();
				}
			}
			catch (NullReferenceException)
			{
				this.ClearAttachmentDetails();
			}
		}

		/// <summary>
		/// Creates and lays out the child controls.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			DataGridViewCellStyle defaultCellStyle = new DataGridViewCellStyle();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(Attachments));
			DataGridViewCellStyle rowsCellStyle = new DataGridViewCellStyle();
			this.dgvAttachment = new DataGridView();
			this.panel2 = new Panel();
			this.label10 = new Label();
			this.label2 = new Label();
			this.label6 = new Label();
			this.label4 = new Label();
			this.label1 = new Label();
			this.btnRemove = new Button();
			this.btnAttachLink = new Button();
			this.btnAttachFile = new Button();
			this.lblAttachmentType = new TextBox();
			this.lblLocation = new TextBox();
			this.lblSize = new TextBox();
			this.lblName = new TextBox();
			this.lblMediaType = new TextBox();
			this.toolTip1 = new ToolTip(this.components);
			((ISupportInitialize)this.dgvAttachment).BeginInit();
			this.SuspendLayout();

			// dgvAttachment
			this.dgvAttachment.AllowUserToAddRows = false;
			this.dgvAttachment.AllowUserToDeleteRows = false;
			this.dgvAttachment.AllowUserToOrderColumns = true;
			this.dgvAttachment.AllowUserToResizeColumns = false;
			this.dgvAttachment.AllowUserToResizeRows = false;
			this.dgvAttachment.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			this.dgvAttachment.BackgroundColor = Color.White;
			this.dgvAttachment.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.dgvAttachment.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvAttachment.ColumnHeadersVisible = false;
			defaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			defaultCellStyle.BackColor = SystemColors.Window;
			defaultCellStyle.Font = new Font("Arial", 9F);
			defaultCellStyle.ForeColor = SystemColors.ControlText;
			defaultCellStyle.SelectionBackColor = Color.FromArgb(224, 224, 224);
			defaultCellStyle.SelectionForeColor = SystemColors.ControlText;
			defaultCellStyle.WrapMode = DataGridViewTriState.False;
			this.dgvAttachment.DefaultCellStyle = defaultCellStyle;
			resources.ApplyResources(this.dgvAttachment, "dgvAttachment");
			this.dgvAttachment.MultiSelect = false;
			this.dgvAttachment.Name = "dgvAttachment";
			this.dgvAttachment.ReadOnly = true;
			this.dgvAttachment.RowHeadersVisible = false;
			rowsCellStyle.SelectionBackColor = Color.FromArgb(224, 224, 224);
			rowsCellStyle.SelectionForeColor = Color.Black;
			this.dgvAttachment.RowsDefaultCellStyle = rowsCellStyle;
			this.dgvAttachment.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this.dgvAttachment.TabStop = false;
			this.dgvAttachment.RowEnter += new DataGridViewCellEventHandler(this.dgvAttachment_RowEnter);

			// panel2
			this.panel2.BackColor = SystemColors.ControlDark;
			this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.Name = "panel2";

			// label10
			resources.ApplyResources(this.label10, "label10");
			this.label10.Name = "label10";

			// label2
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";

			// label6
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";

			// label4
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";

			// label1
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";

			// btnRemove
			resources.ApplyResources(this.btnRemove, "btnRemove");
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.UseVisualStyleBackColor = true;
			this.btnRemove.Click += new EventHandler(this.btnRemove_Click);

			// btnAttachLink
			resources.ApplyResources(this.btnAttachLink, "btnAttachLink");
			this.btnAttachLink.Name = "btnAttachLink";
			this.btnAttachLink.UseVisualStyleBackColor = true;
			this.btnAttachLink.Click += new EventHandler(this.btnAttachLink_Click);

			// btnAttachFile
			resources.ApplyResources(this.btnAttachFile, "btnAttachFile");
			this.btnAttachFile.Name = "btnAttachFile";
			this.btnAttachFile.UseVisualStyleBackColor = true;
			this.btnAttachFile.Click += new EventHandler(this.btnAttachFile_Click);

			// lblAttachmentType
			this.lblAttachmentType.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources(this.lblAttachmentType, "lblAttachmentType");
			this.lblAttachmentType.Name = "lblAttachmentType";
			this.lblAttachmentType.ReadOnly = true;

			// lblLocation
			this.lblLocation.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources(this.lblLocation, "lblLocation");
			this.lblLocation.Name = "lblLocation";
			this.lblLocation.ReadOnly = true;

			// lblSize
			this.lblSize.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources(this.lblSize, "lblSize");
			this.lblSize.Name = "lblSize";
			this.lblSize.ReadOnly = true;

			// lblName
			this.lblName.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources(this.lblName, "lblName");
			this.lblName.Name = "lblName";
			this.lblName.ReadOnly = true;

			// lblMediaType
			this.lblMediaType.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources(this.lblMediaType, "lblMediaType");
			this.lblMediaType.Name = "lblMediaType";
			this.lblMediaType.ReadOnly = true;

			// Attachments
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.lblMediaType);
			this.Controls.Add(this.lblName);
			this.Controls.Add(this.lblSize);
			this.Controls.Add(this.lblLocation);
			this.Controls.Add(this.lblAttachmentType);
			this.Controls.Add(this.dgvAttachment);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.label10);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnRemove);
			this.Controls.Add(this.btnAttachLink);
			this.Controls.Add(this.btnAttachFile);
			resources.ApplyResources(this, "$this");
			this.Name = "Attachments";
			((ISupportInitialize)this.dgvAttachment).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		#region Event Handlers

		/// <summary>
		/// Event for the click event of the 
		/// attach file button
		/// </summary>
		/// <param name="sender">The source of the event</param>
		/// <param name="e">The event arguments</param>
		private void btnAttachFile_Click(object sender, EventArgs e)
		{
			string filter = string.Format(Resources.Filter_AllFiles, "(*.*)|*.*");
			string[] selectedFile = Utility.RequestUserForFiles(this, filter, Resources.Title_Dialog_AttachEmbeddedFile);
			// A null result from the file dialog ends the handler with nothing changed.
			if (selectedFile == null)
			{
				return;
			}

			foreach (string singlefile in selectedFile)
			{
				try
				{
					// Each file goes into the attachments temp directory for ProjectTempPath under
					// its own name, and CheckAndGetPath renames it if that name is taken.
					string attachmentPath = Path.Combine(FileHelper.GetAttachmentsTempDirectory(this.ProjectTempPath), Path.GetFileName(singlefile));
					attachmentPath = this.CheckAndGetPath(Path.GetFileNameWithoutExtension(attachmentPath), attachmentPath);
					// Overwrite is permitted, but the target path was just made free; resetting
					// attributes to Normal keeps a read-only source from producing a read-only
					// copy.
					File.Copy(singlefile, attachmentPath, true);
					File.SetAttributes(attachmentPath, FileAttributes.Normal);
					AttachmentInfo attachInfo = new AttachmentInfo 
					{
						ContentType = Utility.GetFileTypes(attachmentPath), 
						Name = Path.GetFileName(attachmentPath), 
						Path = attachmentPath, 
						AttachmentType = AttachmentType.Embedded 
					};

					// The entry and its row are appended together so the list and table indexes
					// stay aligned.
					this.attachments.Add(attachInfo);
					ImageList imageList = new ImageList();
					imageList.ColorDepth = ColorDepth.Depth32Bit;
					Icon icon = Utility.ExtractIconFromFile(attachmentPath);
					if (icon != null)
					{
						imageList.Images.Add(icon);
					}

					this.attachmentTable.Rows.Add(imageList.Images.Count > 0 ? imageList.Images[0] : Resources.Image_Command_ApplicationNotFound, Path.GetFileName(attachmentPath), attachmentPath);
				}
				catch (Exception ex)
				{
					// A failure for one file is reported and logged, and the loop moves on to the
					// next file.
					MessageBox.Show(string.Format(Resources.Message_Error_AttachEmbed, singlefile), Resources.Title_Attachment, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, Utility.GetMessageBoxOptions());
					Utility.LogException("Attach File", ex);
				}
			}

			// Marks the control modified and rebinds once, after every selected file has been
			// processed.
			this.Modified = true;
			this.dgvAttachment.DataSource = this.attachmentTable;
			this.ShowDetails();
		}

		/// <summary>
		/// Check and get path to protect from FileAlreadyExists exception
		/// </summary>
		/// <param name="originalName">Original file name to use</param>
		/// <param name="path">Complete source path name</param>
		/// <returns>Returns Path</returns>
		private string CheckAndGetPath(string originalName, string path)
		{
			// Builds a free name recursively, always from the same base name. For example, if
			// report.pdf exists the next try is report(1).pdf, then report(2).pdf, and the first
			// path that does not exist is returned.
			if (File.Exists(path))
			{
				string extension = Path.GetExtension(path);
				this.index++;
				string targetPath = Path.Combine(Path.GetDirectoryName(path), originalName + "(" + this.index.ToString() + ")" + extension);
				return this.CheckAndGetPath(originalName, targetPath);
			}
			else
			{
				// Resets the counter so the next file's suffixes start from (1) again.
				this.index = 0;
				return path;
			}			
		}

		/// <summary>
		/// Event for the click event of the attach
		/// link button
		/// </summary>
		/// <param name="sender">The source of the event</param>
		/// <param name="e">The event arguments</param>
		private void btnAttachLink_Click(object sender, EventArgs e)
		{
			// A linked file is not copied; the entry stores the path the user picked.
			string filter = string.Format(Resources.Filter_AllFiles, "(*.*)|*.*");
			string[] selectedFile = Utility.RequestUserForFiles(this, filter, Resources.Title_Dialog_AttachLinkedFile);
			if (selectedFile == null)
			{
				return;
			}

			foreach (string singlefile in selectedFile)
			{
				bool fileFound = false;
				foreach (AttachmentInfo item in this.attachments)
				{
					// Any existing entry with the same path, compared case-insensitively and
					// including embedded entries, makes this file a duplicate, and duplicates are
					// skipped without a message.
					if (item.Path.Equals(singlefile, StringComparison.OrdinalIgnoreCase))
					{
						fileFound = true;
						break;
					}
				}

				if (!fileFound)
				{
					AttachmentInfo attachInfo = new AttachmentInfo 
					{
						ContentType = Utility.GetFileTypes(singlefile), 
						Name = Path.GetFileName(singlefile), 
						Path = singlefile, 
						AttachmentType = AttachmentType.Link 
					};

					this.attachments.Add(attachInfo);
					ImageList imageList = new ImageList();
					imageList.ColorDepth = ColorDepth.Depth32Bit;
					Icon icon = Utility.ExtractIconFromFile(singlefile);
					if (icon != null)
					{
						imageList.Images.Add(icon);
					}

					this.attachmentTable.Rows.Add(imageList.Images.Count > 0 ? imageList.Images[0] : Resources.Image_Command_ApplicationNotFound, Path.GetFileName(singlefile), singlefile);
					// Rebinds and refreshes the details after each newly added link.
					this.dgvAttachment.DataSource = this.attachmentTable;
					this.ShowDetails();
				}
			}

			this.Modified = true;
		}

		/// <summary>
		/// Event for the click event of the
		/// remove button
		/// </summary>
		/// <param name="sender">The source of the event</param>
		/// <param name="e">The event arguments</param>
		private void btnRemove_Click(object sender, EventArgs e)
		{
			// Acts only when exactly one row is selected; the grid disallows multi-select.
			if (this.dgvAttachment.SelectedRows.Count == 1)
			{
				// The hidden PATH cell identifies the entry; the first attachment whose path
				// matches it case-insensitively is removed.
				string path = this.dgvAttachment.SelectedRows[0].Cells["PATH"].Value.ToString();
				int index = 0;
				foreach (AttachmentInfo attachObject in this.attachments)
				{
					if (attachObject.Path.Equals(path, StringComparison.OrdinalIgnoreCase))
					{
						if (attachObject.AttachmentType == AttachmentType.Embedded)
						{
							try
							{
								// Only the embedded copy in the temp folder is deleted, never a
								// linked user file; a failed delete is ignored and the entry is
								// still removed.
								File.Delete(attachObject.Path);
							}
							catch
							{
								// Don't do anything...
							}
						}

						// The same index is used for the list and the table, which depends on both
						// holding their items in the same order.
						this.attachments.RemoveAt(index);
						this.attachmentTable.Rows.RemoveAt(index);
						this.dgvAttachment.DataSource = this.attachmentTable;
						// Moves the selection up one row, for example from 2 to 1; at row 0 it
						// stays, and ShowDetails clamps it if needed.
						if (this.m_SelectedRow > 0)
						{
							this.m_SelectedRow--;
							this.dgvAttachment.Rows[this.m_SelectedRow].Selected = true;
						}

						this.ShowDetails();
						break;
					}

					index++;
				}

				this.Modified = true;
			}
		}

		/// <summary>
		/// Event for the row enter event of the 
		/// attachments datagrid view control
		/// </summary>
		/// <param name="sender">The source of the event</param>
		/// <param name="e">The event arguments</param>
		private void dgvAttachment_RowEnter(object sender, DataGridViewCellEventArgs e)
		{
			// Records the entered row so ShowDetails and removal work from it.
			this.m_SelectedRow = e.RowIndex;
			this.ShowDetails();
		}
		#endregion
	}
}
