/*
 * A fixed-size dialog that asks the user to pick one of three script component types with radio
 * buttons. The choice is copied into the public ComponentType field when the form closes, whether
 * through the OK button or the window frame, so callers read that field after the dialog returns.
 * Transformation is preselected when the controls are built and again each time the form is shown.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace Common
{
  /// <summary>
  /// Dialog to select a script mode.
  /// </summary>
  public class SelectScriptComponentTypeDlg : Form
  {
    private IContainer components;
    private GroupBox groupBox1;
    private RadioButton radioButtonSource;
    private Label label1;
    private RadioButton radioButtonTransformation;
    private RadioButton radioButtonDestination;
    private Label label4;
    private Button buttonOK;
    private Label label2;

    /// <summary>
    /// Indicate which componnet type met to create.
    /// </summary>
    public enum ScriptComponentType
    {
      /// <summary>
      /// Source starts at 1, so Destination is 2 and Transformation 3; the field's default of 0 is
      /// not a named member until FormClosing assigns one.
      /// </summary>
      Source = 1,
      Destination,
      Transformation
    }

    /// <summary>
    /// Seleceted type.
    /// </summary>
    public ScriptComponentType ComponentType;

    /// <summary>
    /// Initializes the dialog.
    /// </summary>
    public SelectScriptComponentTypeDlg()
    {

      // The constructor only builds the controls; ComponentType keeps its default until the form
      // closes.
      buildControls();
    }

    /// <summary>
    /// Cleans up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    private void buildControls()
    {

      // UI initialization
      //
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.label2 = new System.Windows.Forms.Label();
      this.label4 = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      this.radioButtonTransformation = new System.Windows.Forms.RadioButton();
      this.radioButtonDestination = new System.Windows.Forms.RadioButton();
      this.radioButtonSource = new System.Windows.Forms.RadioButton();
      this.buttonOK = new System.Windows.Forms.Button();
      // Layout is suspended on the group box and the form while children are added and resumed at
      // the end, so positions are applied in one pass.
      this.groupBox1.SuspendLayout();
      this.SuspendLayout();

      // 
      // groupBox1
      // 
      this.groupBox1.Controls.Add(this.label2);
      this.groupBox1.Controls.Add(this.label4);
      this.groupBox1.Controls.Add(this.label1);
      this.groupBox1.Controls.Add(this.radioButtonTransformation);
      this.groupBox1.Controls.Add(this.radioButtonDestination);
      this.groupBox1.Controls.Add(this.radioButtonSource);
      this.groupBox1.Location = new System.Drawing.Point(8, 13);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(443, 317);
      this.groupBox1.TabIndex = 0;
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = "Select a Script Component Type";
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      // By vertical position, label1 describes Source, label2 Destination and label4
      // Transformation; each description sits just below its radio button.
      this.label2.Location = new System.Drawing.Point(25, 157);
      // A maximum width of 428 with height 0 makes the auto-sized text wrap at 428 pixels and grow
      // downward without limit.
      this.label2.MaximumSize = new System.Drawing.Size(428, 0);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(406, 34);
      this.label2.TabIndex = 6;
      this.label2.Text = "Use this component type if you want the component to return a rowset of data that " +
          "can be used elsewhere in the data flow.";
      // 
      // label4
      // 
      this.label4.AutoSize = true;
      this.label4.Location = new System.Drawing.Point(25, 244);
      this.label4.MaximumSize = new System.Drawing.Size(428, 0);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(408, 34);
      this.label4.TabIndex = 5;
      this.label4.Text = "Use this component type if you want to use data from the data flow inside the Visu" +
          "al Basic script in your component";
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(25, 68);
      this.label1.MaximumSize = new System.Drawing.Size(428, 0);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(398, 34);
      this.label1.TabIndex = 3;
      this.label1.Text = "Use this component type if you want the component inputs to populate members of th" +
          "e class that are defined in the Visual Basic script.";
      // 
      // radioButtonTransformation
      // 
      this.radioButtonTransformation.AutoSize = true;
      // All three radio buttons share the group box, so checking one unchecks the others and
      // exactly one choice stays selected once this preset is applied.
      this.radioButtonTransformation.Checked = true;
      this.radioButtonTransformation.Location = new System.Drawing.Point(7, 220);
      this.radioButtonTransformation.Name = "radioButtonTransformation";
      this.radioButtonTransformation.Size = new System.Drawing.Size(125, 21);
      this.radioButtonTransformation.TabIndex = 2;
      this.radioButtonTransformation.TabStop = true;
      this.radioButtonTransformation.Text = "Transformation";
      this.radioButtonTransformation.UseVisualStyleBackColor = true;
      // 
      // radioButtonDestination
      // 
      this.radioButtonDestination.AutoSize = true;
      this.radioButtonDestination.Location = new System.Drawing.Point(7, 133);
      this.radioButtonDestination.Name = "radioButtonDestination";
      this.radioButtonDestination.Size = new System.Drawing.Size(100, 21);
      this.radioButtonDestination.TabIndex = 1;
      this.radioButtonDestination.Text = "Destination";
      this.radioButtonDestination.UseVisualStyleBackColor = true;
      // 
      // radioButtonSource
      // 
      this.radioButtonSource.AutoSize = true;
      this.radioButtonSource.Location = new System.Drawing.Point(7, 43);
      this.radioButtonSource.Name = "radioButtonSource";
      this.radioButtonSource.Size = new System.Drawing.Size(74, 21);
      this.radioButtonSource.TabIndex = 0;
      this.radioButtonSource.TabStop = true;
      this.radioButtonSource.Text = "Source";
      this.radioButtonSource.UseVisualStyleBackColor = true;
      // 
      // buttonOK
      // 
      this.buttonOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
      // Close in the OK handler sets no DialogResult, so callers take the choice from
      // ComponentType.
      this.buttonOK.Location = new System.Drawing.Point(377, 336);
      this.buttonOK.Name = "buttonOK";
      this.buttonOK.Size = new System.Drawing.Size(75, 30);
      this.buttonOK.TabIndex = 3;
      this.buttonOK.Text = "Ok";
      this.buttonOK.UseVisualStyleBackColor = true;
      this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
      // 
      // SelectScriptComponentTypeDlg
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.ClientSize = new System.Drawing.Size(461, 373);
      this.Controls.Add(this.buttonOK);
      this.Controls.Add(this.groupBox1);
      this.MaximizeBox = false;
      // Equal minimum and maximum sizes, together with the disabled minimize and maximize boxes,
      // keep the window at 479 by 420.
      this.MaximumSize = new System.Drawing.Size(479, 420);
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(479, 420);
      this.Name = "SelectScriptComponentTypeDlg";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Select a Script Mode";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SelectScriptComponentTypeDlg_FormClosing);
      // Runs on every Shown event, so showing the same instance again resets the selection to
      // Transformation.
      this.Shown += delegate (object sender, EventArgs e)
      {
        this.radioButtonTransformation.Checked = true;
      };
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      this.ResumeLayout(false);
    }

    #region Event Handlers

    private void buttonOK_Click(object sender, EventArgs e)
    {
      // Closing raises FormClosing, which is where the selection is recorded.
      this.Close();
    }

    private void SelectScriptComponentTypeDlg_FormClosing(object sender, FormClosingEventArgs e)
    {
      // Anything other than Source or Destination, including no button checked, falls through to
      // Transformation.
      if (radioButtonSource.Checked)
        ComponentType = ScriptComponentType.Source;
      else if (radioButtonDestination.Checked)
        ComponentType = ScriptComponentType.Destination;
      else
        ComponentType = ScriptComponentType.Transformation;
    }

    #endregion
  }
}
