/*
 * Draws a white banner with the given icon and description above the controls a derived form adds.
 * Each control added through the form's collection is pushed down by the banner height. The first
 * client-size request grows the form by that height and widens the banner parts to fit.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Controls;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Base form to house provider icon and descriptional label.
	/// </summary>
	internal class BaseForm : DtsForm
	{
		private const int BannerHeight = 54;
		private Panel topBox;
		private PictureBox connectionIcon;
		private Label labelDesc;
		private Label labelDecoration;

		private bool m_fixSize = true;

		#region Constructors

		public BaseForm(Icon icon, string description)
		{
			// Set before InitializeComponent, which builds the banner image from this icon's
			// handle.
			Icon = icon;
			InitializeComponent();
			labelDesc.Text = description;
		}
		#endregion

		protected override ControlCollection CreateControlsInstance()
		{
			// return an adjusted collection instance
			// so all controls are shifted automatically during initialization
			return new AdjustedControlCollection(this);
		}

		protected override void SetClientSizeCore(int x, int y)
		{
			// controls fall over the banner
			// so we shift them down
			if (m_fixSize)
			{
				// Only the first call takes effect; later calls through this method change
				// nothing.
				m_fixSize = false;
				base.SetClientSizeCore(x,y+BannerHeight);
				topBox.Width = labelDecoration.Width = x+10;
				labelDesc.Width = x - labelDesc.Left - 10;
			}
		}

		#region Adjusted Control Collection
		class AdjustedControlCollection: ControlCollection
		{
			public AdjustedControlCollection(Control owner): base(owner)
			{
			}

			public override void Add(Control value)
			{
				value.Top += BannerHeight;
				base.Add(value);
			}
		}
		#endregion

		#region Component Designer generated code
		private void InitializeComponent()
		{
			topBox = new System.Windows.Forms.Panel();
			connectionIcon = new System.Windows.Forms.PictureBox();
			labelDesc = new System.Windows.Forms.Label();
			labelDecoration = new System.Windows.Forms.Label();
			SuspendLayout();
			
			#region topBox
			topBox.Controls.AddRange(new System.Windows.Forms.Control[] {
																			connectionIcon,
																			labelDesc});
			topBox.Anchor = (AnchorStyles)((int)AnchorStyles.Top | (int)AnchorStyles.Left | (int)AnchorStyles.Right);
			topBox.BackColor = System.Drawing.Color.White;
			topBox.Location = new System.Drawing.Point(0, 0);
			topBox.Name = "topBox";
			topBox.Size = new System.Drawing.Size(1000, 53);
			topBox.TabIndex = 0;
			#endregion
			#region connectionIcon
			((System.ComponentModel.ISupportInitialize)connectionIcon).BeginInit();
			connectionIcon.Image = Bitmap.FromHicon(base.Icon.Handle);
			connectionIcon.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left);
			connectionIcon.Name = "connectionIcon";
			connectionIcon.Size = new System.Drawing.Size(32, 32);
			connectionIcon.Location = new System.Drawing.Point(16, 12);
			connectionIcon.TabStop = false;
			connectionIcon.SizeMode = PictureBoxSizeMode.StretchImage;
			((System.ComponentModel.ISupportInitialize)connectionIcon).EndInit();
			#endregion
			#region labelDesc
			labelDesc.Anchor = (AnchorStyles)((int)AnchorStyles.Top | (int)AnchorStyles.Left | (int)AnchorStyles.Right);
			labelDesc.Location = new System.Drawing.Point(56, 12);
			labelDesc.Name = "labelDesc";
			labelDesc.Size = new System.Drawing.Size(280, 48);
			labelDesc.AutoSize=false;
			#endregion
			#region labelDecoration
			labelDecoration.Anchor = (AnchorStyles)((int)AnchorStyles.Top | (int)AnchorStyles.Left | (int)AnchorStyles.Right);
			labelDecoration.BorderStyle = BorderStyle.Fixed3D;
			labelDecoration.Location = new System.Drawing.Point(-1, BannerHeight);
			labelDecoration.Name = "labelDecoration";
			labelDecoration.Size = new System.Drawing.Size(1000, 1);
			labelDecoration.TabIndex = 1;
			#endregion

			Controls.Add(topBox);
			// shift up the banner, so we don't have to do it manually
			topBox.Top -= BannerHeight;

			Controls.Add(labelDecoration);
			// shift up the banner decoration, so we don't have to do it manually
			labelDecoration.Top -= BannerHeight;

			ResumeLayout(false);
		}
		#endregion
	}
}
