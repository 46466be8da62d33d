/*
 * ANSI danger dialog for the inactive-command warning, filled with danger title and statement
 * texts from resources, with an OK button by default. Passing any ePopupButtonType as the first
 * user-data value rebuilds the popup with Yes_No buttons, as CheckForCommandInactive does when no
 * control panel is active or local is forced. Changing culture reloads the three statement texts.
 */
using System.Globalization;
using GUIDeviceLibrary.SafetyPopup;
using CommonServices.Properties;
using DD.FM.Architecture.SafetyParams;

namespace CommonServices.Common
{
    public class InactiveSafetyWarning : GenericSafetyDialogBox
    {
        #region Constructors

        public InactiveSafetyWarning() : base(eSafetyType.ANSI, Resources.Message_DangerTitle, ePopupButtonType.OK)
        {
            this.Title = " ";
            this.StatementOfHazard = Resources.Message_DangerDialogHeader;
            this.StatementOfAvoidance = Resources.Message_DangerDialogBody;
            this.StatementOfConsequence = Resources.Message_DangerDialogFailure;
        }


        public override void SetUserData(params object[] userData)
        {
            base.SetUserData(userData);

            // Only the type of the argument is checked, so even ePopupButtonType.OK switches the
            // popup to Yes_No.
            if (userData != null && userData.Length > 0 && userData[0] != null && userData[0].GetType() == typeof(ePopupButtonType))
            {
                safetyPopupControl.InitializeSafetyPopup(eSafetyType.ANSI, Resources.Message_DangerTitle, ePopupButtonType.Yes_No);
            }
        }

        public override void ChangeUICulture(CultureInfo newCulture)
        {
            this.StatementOfHazard = Resources.Message_DangerDialogHeader;
            this.StatementOfAvoidance = Resources.Message_DangerDialogBody;
            this.StatementOfConsequence = Resources.Message_DangerDialogFailure;
        }
        #endregion

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // InactiveSafetyWarning
            // 
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = global::GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = global::GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = global::GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.safetyPopupControl.PSBackColor.AttributeName = "";
            this.safetyPopupControl.PSBackColor.AttributeType = "";
            this.safetyPopupControl.PSBackColor.Operation = global::GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.safetyPopupControl.PSVisible.AttributeName = "";
            this.safetyPopupControl.PSVisible.AttributeType = "";
            this.safetyPopupControl.PSVisible.Operation = global::GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.safetyPopupControl.PSWidgetIdentifer.AttributeName = "";
            this.safetyPopupControl.PSWidgetIdentifer.AttributeType = "";
            this.safetyPopupControl.PSWidgetIdentifer.Operation = global::GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.safetyPopupControl.Size = new System.Drawing.Size(409, 234);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "InactiveSafetyWarning";
            this.ResumeLayout(false);

        }
    }
}
