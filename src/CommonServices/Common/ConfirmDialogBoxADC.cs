/*
 * Confirmation dialog built on the generic PS dialog box, showing two text labels, a warning
 * picture and an OK button. ShowModal finds the function manager brick by a fixed element path and
 * has it display the dialog by name, then turns the first returned element into a ModalResult.
 * SetUserData fills the labels from a two-string list, which CheckForCommandInactive supplies as
 * the ADC header and message. The OK click stores mrOk in the first slot of Result and closes the
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.Collections;
using GUILibraryInterfaces.DialogBox;
using GUILibraryInterfaces;
using DD.FM;
using DD.FM.Architecture;
using ArchitectureLayer.Architecture;


namespace CommonServices.Common
{
    public class ConfirmDialogBoxADC : PSDialogBoxGeneric
    {
        /// <summary>
        /// Element path used by ShowModal to resolve the FunctionsManagerBrick through the kernel.
        /// </summary>
        private const string cFunctionManagerBrickPath = "ATV31#FunctionModule#FunctionModule.DD.UserFunctions";

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label question;
        private System.Windows.Forms.Label confirmationLabel;
        private System.Windows.Forms.PictureBox pictureBoxExclam;
        private System.Windows.Forms.Button btnOk;

        #region Manage mode type

        /// <summary>
        /// mrNone is returned when no brick is found or the dialog returns nothing, and mrError
        /// when any exception occurs.
        /// </summary>
        public enum ModalResult : int
        {
            mrCancel = 0,
            mrOk = 1,
            mrNone = 2,
            mrError = 3,
        }

        #endregion



        #region Constructors

        public ConfirmDialogBoxADC()
        {
            InitializeComponent();
            // Runs after InitializeComponent, which sets ShowTitleBar to false, so the title bar
            // is shown.
            this.ShowTitleBar = true;
        }

        #endregion

        #region Manage mode type

        public override void BuildLayout(string context)
        {
            base.BuildLayout(context);
        }


        /// <summary>
        /// Returns mrNone if the brick is missing or the returned array is null or empty. A first
        /// element that cannot be unboxed to ModalResult throws and is reported as mrError.
        /// </summary>
        public static ModalResult ShowModal(IKernel kernel, object[] userData)
        {
            ModalResult modalResult = ModalResult.mrNone;

            try
            {
                FunctionsManagerBrick functionManagerBrick = kernel.ElementsProvider.GetElement<FunctionsManagerBrick>(cFunctionManagerBrickPath);

                if (functionManagerBrick != null)
                {
                    object[] ret = functionManagerBrick.DisplayComplexDialogBox("ConfirmDialogBoxADC", userData);

                    if (ret != null && ret.Length > 0)
                    {
                        modalResult = (ModalResult)ret[0];
                    }
                }
            }
            catch(Exception)
            {
                modalResult = ModalResult.mrError;
            }
            return modalResult;

        }

        public override void SetUserData(params object[] userData)
        {
            base.SetUserData(userData);

            // The first user-data element must be a string list with exactly two entries: the
            // first goes to confirmationLabel and the second to question. Any other count keeps
            // the texts from the resources.
            IList<string> param = userData[0] as IList<string>;
            if (param.Count == 2)
            {
                confirmationLabel.Text = param[0];
                question.Text = param[1];
            }
        }
        #endregion

        #region Overrided methods

        /// <summary>
        /// Front CultureInfo change notification. 
        /// Update UI resources
        /// </summary>
        /// <param name="newCulture">New CultureInfo</param>
        public override void ChangeUICulture(CultureInfo newCulture)
        {
            base.ChangeUICulture(newCulture);
        }
        #endregion

        /// <summary>
        /// Writes into the first slot of the Result array set up by the base dialog, which is what
        /// ShowModal reads back as ret[0].
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            ((Object[])Result)[0] = ModalResult.mrOk;
            CloseDialogBox();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfirmDialogBoxADC));
            this.question = new System.Windows.Forms.Label();
            this.confirmationLabel = new System.Windows.Forms.Label();
            this.pictureBoxExclam = new System.Windows.Forms.PictureBox();
            this.btnOk = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxExclam)).BeginInit();
            this.SuspendLayout();
            // 
            // question
            // 
            this.question.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.question, "question");
            this.question.Name = "question";
            // 
            // confirmationLabel
            // 
            this.confirmationLabel.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.confirmationLabel, "confirmationLabel");
            this.confirmationLabel.Name = "confirmationLabel";
            // 
            // pictureBoxExclam
            // 
            this.pictureBoxExclam.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.pictureBoxExclam, "pictureBoxExclam");
            this.pictureBoxExclam.InitialImage = null;
            this.pictureBoxExclam.Name = "pictureBoxExclam";
            this.pictureBoxExclam.TabStop = false;
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // ConfirmDialogBoxADC
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.pictureBoxExclam);
            this.Controls.Add(this.confirmationLabel);
            this.Controls.Add(this.question);
            this.Name = "ConfirmDialogBoxADC";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = global::GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = global::GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = global::GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.ShowTitleBar = false;
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxExclam)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
