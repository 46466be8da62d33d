/*
 * Shows a dialog where the user picks a firmware version and an option card, then stores the
 * choice in the first slot of the base dialog's Result array and closes itself. The caller passes
 * one boolean through SetUserData, and that boolean decides which extra firmware versions follow
 * the three built-in ones. Ok stores {"Ok", version, optionCard} and Cancel stores {"Cancel"}.
 */
using System.Collections.Generic;
using GUILibraryInterfaces.Common.PropertyModel;
using GUILibraryInterfaces.DialogBox;
using System.Windows.Forms;

namespace CommonServices
{
    public class SelectFirmWareForMultiLoader : GUILibraryInterfaces.DialogBox.PSDialogBoxGeneric
    {
        #region UI Components

        private Button btnCancel;
        private Button btnOk;
        private ComboBox comboBox1;
        private Label label2;
        private ComboBox cmbBoxOpCard;
        private Label label1;
        #endregion
        private string SelectedFirmVersion;
        private string SelectedOptionCard;
        
        #region Private Methods

        private void InitializeComponent()
        {
            this.btnCancel = new Button();
            this.btnOk = new Button();
            this.comboBox1 = new ComboBox();
            this.label1 = new Label();
            this.label2 = new Label();
            this.cmbBoxOpCard = new ComboBox();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(222, 101);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(141, 101);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 6;
            this.btnOk.Text = "Ok";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // comboBox1
            // 
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Items.AddRange(new object[] {
            "V5.1IE50",
            "V5.1IE52",
            "V5.1IE53"});
            this.comboBox1.Location = new System.Drawing.Point(154, 27);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(143, 21);
            this.comboBox1.TabIndex = 5;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(29, 30);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(119, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Select Firmware version";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(29, 65);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(96, 13);
            this.label2.TabIndex = 8;
            this.label2.Text = "Select Option Card";
            // 
            // cmbBoxOpCard
            // 
            this.cmbBoxOpCard.FormattingEnabled = true;
            this.cmbBoxOpCard.Items.AddRange(new object[] {
            "None",
            "CANopen",
            "PROFIBUS_DP",
            "DeviceNet"});
            this.cmbBoxOpCard.Location = new System.Drawing.Point(154, 62);
            this.cmbBoxOpCard.Name = "cmbBoxOpCard";
            this.cmbBoxOpCard.Size = new System.Drawing.Size(143, 21);
            this.cmbBoxOpCard.TabIndex = 9;
            this.cmbBoxOpCard.SelectedIndexChanged += new System.EventHandler(this.cmbBoxOpCard_SelectedIndexChanged);
            // 
            // SelectFirmWareForMultiLoader
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.cmbBoxOpCard);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.label1);
            this.Name = "SelectFirmWareForMultiLoader";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Map;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Map;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Map;
            this.Size = new System.Drawing.Size(327, 121);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Constructor

        public SelectFirmWareForMultiLoader()
        {
           
            InitializeComponent();
            // Preselects index 0 ("None"), so Ok reports an option card even if the user never
            // opens that list.
            this.cmbBoxOpCard.SelectedIndex = 0;
        }
        #endregion

        #region IDialogBox methods

        public override void BuildLayout(string context)
        {
            base.BuildLayout(context);
        }

        public override void SetUserData(params object[] userData)
        {
            base.SetUserData(userData);
            // With empty userData, no versions are added and no firmware entry is preselected, so
            // Ok can report a null version.
            if (userData.Length != 0)
            {
                bool launchForS6 = (bool)userData[0];
                PopulateFirmwareVersions(launchForS6);

            }
        }

        private void PopulateFirmwareVersions(bool launchForS6)
        {
            // True appends one version and false appends three, so the list has 4 or 6 entries.
            if (launchForS6)
            {
                this.comboBox1.Items.Add("V5.2IE55");
            }
            else
            {
                this.comboBox1.Items.Add("V5.1IE54");
                this.comboBox1.Items.Add("V5.1IE56");
                this.comboBox1.Items.Add("V5.1IE57");
               
            }
            // Index 0 is the first designer entry, "V5.1IE50", not one of the versions just
            // appended.
            this.comboBox1.SelectedIndex = 0;
        }
        #endregion

        #region Event Handlers

        private void btnOk_Click(object sender, System.EventArgs e)
        {
            // When nothing is selected, the field keeps its previous value, which is null until a
            // version has been stored.
            if (this.comboBox1.SelectedItem != null)
            {
                SelectedFirmVersion = this.comboBox1.SelectedItem.ToString();
            }

            if (this.cmbBoxOpCard.SelectedItem != null)
            {
                SelectedOptionCard = this.cmbBoxOpCard.SelectedItem.ToString();
            }

            ((object[])Result)[0] = new object[]{"Ok", SelectedFirmVersion,SelectedOptionCard};
                // Result is filled before the dialog closes, so it is already set when
                // CloseDialogBox runs.
                CloseDialogBox();
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            ((object[])Result)[0] = new object[]{"Cancel"};
            CloseDialogBox();
        }

        private void cmbBoxOpCard_SelectedIndexChanged(object sender, System.EventArgs e)
        {
        }
        #endregion

    }
}
