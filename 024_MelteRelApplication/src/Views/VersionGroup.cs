/*
 * A fixed-height user control with a bold title on a header panel, whose background is a gradient
 * painted once when the control is constructed; the title is write-only and set through Title.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MelteRel.Application.Views
{
	/// <summary>
	/// A user control that shows some information. It has a header with a title an
	/// a body where groups are shown.
	/// </summary>
	public class VersionGroup : UserControl
	{
		#region Private Members

		private IContainer components = null;
		private Panel pnlGroupHeader;
		private Label lblGroupTitle;

		#endregion Private Members

		/// <summary>
		/// Constructor.
		/// </summary>
		public VersionGroup()
		{
			InitializeComponent();
			// The bitmap is sized from the header as InitializeComponent lays it out, 667 by 20
			// pixels.
			pnlGroupHeader.BackgroundImage = GradientFill(pnlGroupHeader.Size);
		}

		#region Private Methods

		/// <summary>
		/// Creates a gradient bitmap for the version resume background.
		/// </summary>
		/// <param name="ControlSize"></param>
		/// <returns></returns>
		private static Image GradientFill(Size ControlSize)
		{
			Bitmap bgBitmap = new Bitmap(ControlSize.Width, ControlSize.Height);

			using (Graphics gfx = Graphics.FromImage(bgBitmap))
			{
				// An angle of 90 degrees runs the gradient from top to bottom, Gainsboro at the
				// top edge and DarkGray at the bottom.
				Brush b = new LinearGradientBrush(new Rectangle(0, 0, ControlSize.Width, ControlSize.Height),
												  Color.Gainsboro,
												  Color.DarkGray,
												  90.0f,
												  false);

				gfx.FillRectangle(b, 0, 0, ControlSize.Width, ControlSize.Height);
			}

			return bgBitmap;
		}

		#endregion Private Methods

		#region Public Properties

		[Category("SoMove")]
		[Browsable(true)]
		[Description("Title of the version grouping.")]
		public string Title
		{
			// Setting Title replaces the header label text; the designer default is "group title
			// here".
			set
			{
				lblGroupTitle.Text = value;
			}
		}

		#endregion Public Properties

		#region Dispose

		/// <summary>
		/// When inheriting the class the base.Dispose() must be called.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		#endregion Dispose

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.pnlGroupHeader = new Panel();
			this.lblGroupTitle = new Label();
			this.pnlGroupHeader.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlGroupHeader
			// 
			this.pnlGroupHeader.Controls.Add(this.lblGroupTitle);
			this.pnlGroupHeader.Dock = DockStyle.Top;
			this.pnlGroupHeader.Font = new Font("Arial", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
			this.pnlGroupHeader.Location = new Point(0, 0);
			this.pnlGroupHeader.Name = "pnlGroupHeader";
			this.pnlGroupHeader.Size = new Size(667, 20);
			this.pnlGroupHeader.TabIndex = 2;
			// 
			// lblGroupTitle
			// 
			this.lblGroupTitle.AutoSize = true;
			this.lblGroupTitle.BackColor = Color.Transparent;
			this.lblGroupTitle.Font = new Font("Arial", 11F, FontStyle.Bold, GraphicsUnit.Pixel);
			this.lblGroupTitle.Location = new Point(14, 4);
			this.lblGroupTitle.Name = "lblGroupTitle";
			this.lblGroupTitle.Size = new Size(93, 14);
			this.lblGroupTitle.TabIndex = 0;
			this.lblGroupTitle.Text = "group title here";
			// 
			// VersionGroup
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Inherit;
			this.Controls.Add(this.pnlGroupHeader);
			this.Name = "VersionGroup";
			this.Size = new Size(667, 20);
			this.pnlGroupHeader.ResumeLayout(false);
			this.pnlGroupHeader.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
