/*
 * A fixed-size WinForms dialog whose two drop-down lists are filled through the write-only
 * Reference and Firmware properties and read back through SelectedReference and SelectedFirmware
 * after it closes. OK and Cancel set the DialogResult and also act as the Enter and Escape
 * buttons.
 */
using System.Collections;
using System.Windows.Forms;

namespace CommonServices.DeviceConversion
{
    /// <summary>
    /// Dialog choosing the ATV312 reference and firmware of a device conversion; OK gives
    /// DialogResult.OK with SelectedReference and SelectedFirmware, Cancel gives DialogResult.Cancel.
    /// </summary>
    public class SetConversionDialog : Form
    {
        #region UI Components

        private Button btnCancel;
        private Button btnOk;
        private ComboBox cmbReference;
        private ComboBox cmbFirmware;
        private Label label1;
        private Label label2;
        #endregion

        #region Private Methods

        /// <summary>
        /// The DropDownList style restricts both lists to their items, so any selection is one of
        /// the offered values.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnCancel = new Button();
            this.btnOk = new Button();
            this.cmbReference = new ComboBox();
            this.cmbFirmware = new ComboBox();
            this.label1 = new Label();
            this.label2 = new Label();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(238, 101);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(157, 101);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 4;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(29, 30);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(88, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Select Reference";
            // 
            // cmbReference
            // 
            this.cmbReference.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbReference.Location = new System.Drawing.Point(170, 27);
            this.cmbReference.Name = "cmbReference";
            this.cmbReference.Size = new System.Drawing.Size(143, 21);
            this.cmbReference.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(29, 65);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(119, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Select Firmware version";
            // 
            // cmbFirmware
            // 
            this.cmbFirmware.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbFirmware.Location = new System.Drawing.Point(170, 62);
            this.cmbFirmware.Name = "cmbFirmware";
            this.cmbFirmware.Size = new System.Drawing.Size(143, 21);
            this.cmbFirmware.TabIndex = 3;
            // 
            // SetConversionDialog
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(340, 141);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmbReference);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cmbFirmware);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "SetConversionDialog";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Device Conversion";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private static void Fill(ComboBox comboBox, IList items)
        {
            // Old items are cleared, so assigning a list again replaces the choices; a null list
            // throws.
            comboBox.Items.Clear();
            foreach (object item in items)
            {
                comboBox.Items.Add(item);
            }
            // The first item is selected, so OK always returns a value when the list has one.
            if (comboBox.Items.Count > 0)
            {
                comboBox.SelectedIndex = 0;
            }
        }
        #endregion

        #region Constructor

        public SetConversionDialog()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties

        /// <summary>References offered.</summary>
        public IList Reference
        {
            set { Fill(this.cmbReference, value); }
        }

        /// <summary>Firmware versions offered.</summary>
        public IList Firmware
        {
            set { Fill(this.cmbFirmware, value); }
        }

        public string SelectedReference
        {
            // A non-string item, or no selection in an empty list, reads as null.
            get { return this.cmbReference.SelectedItem as string; }
        }

        public string SelectedFirmware
        {
            get { return this.cmbFirmware.SelectedItem as string; }
        }
        #endregion
    }
}
