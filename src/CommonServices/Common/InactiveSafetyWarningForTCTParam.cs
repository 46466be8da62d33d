/*
 * ANSI danger dialog shown by CheckForCommandInactive when a firmware command rejection is
 * flagged. It uses the same resource texts as InactiveSafetyWarning, but starts with Yes_No
 * buttons and has no SetUserData override, so user data cannot change its buttons.
 */
using System.Globalization;
using GUIDeviceLibrary.SafetyPopup;
using CommonServices.Properties;
using DD.FM.Architecture.SafetyParams;

namespace CommonServices.Common
{
    public class InactiveSafetyWarningForTCTParam : GenericSafetyDialogBox
    {
        #region Constructors

        public InactiveSafetyWarningForTCTParam()
            : base(eSafetyType.ANSI, Resources.Message_DangerTitle, ePopupButtonType.Yes_No)
        {
            this.Title = " ";
            this.StatementOfHazard = Resources.Message_DangerDialogHeader;
            this.StatementOfAvoidance = Resources.Message_DangerDialogBody;
            this.StatementOfConsequence = Resources.Message_DangerDialogFailure;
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
            // InactiveSafetyWarningForTCTParam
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
            this.Name = "InactiveSafetyWarningForTCTParam";
            this.ResumeLayout(false);

        }
    }
}
