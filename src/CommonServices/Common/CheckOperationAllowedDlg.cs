/*
 * Shows the drive-in-fault dialog through the device's function manager and maps the button the
 * user presses to a ModalResult. ShowModal passes a flag telling whether the working protocol is
 * CANopen, and SetUserData receives that flag to decide whether label3 is shown. Each button
 * writes its ModalResult into the first element of Result and closes the box, and ShowModal then
 * reads that element back.
 */
using System;
using System.Windows.Forms;

using GUILibraryInterfaces.Common;
using GUILibraryInterfaces.DialogBox;
using DD.SysDev.Architecture;

namespace CommonServices.Common
{
    public partial class CheckOperationAllowedDlg : PSDialogBoxGeneric
    {
        #region public constant
        /// <summary>
        /// Identifier under which DisplayComplexDialogBox opens this dialog.
        /// </summary>
        public const String cCheckOperationAllowedDlgId = "CheckOperationAllowedDlgId";
        #endregion public constant

        #region private constant
        private const String CANOPEN_ID = "5acf9421-8950-4d76-845d-0dba019a4944";        
        #endregion
        #region public enum
        public enum ModalResult
        {
            /// <summary>
            /// Just cancel
            /// </summary>
            mrCancel,
            /// <summary>
            /// Cancel and continue
            /// </summary>
            mrOk,
            /// <summary>
            /// Apply factory setting then cancel and continue
            /// </summary>
            mrFactorySettings
        }
        #endregion public const
              
        #region public methods
        /// <summary>
        /// An exception, a null or empty result, or a first element that is not a ModalResult all
        /// yield mrCancel, which callers treat as a refusal.
        /// </summary>
        public static ModalResult ShowModal(SystemDeviceBrick systemDevice)
        {
            ModalResult rbResult = ModalResult.mrCancel;

            try
            {
                object[] resultat = systemDevice.functionManager.DisplayComplexDialogBox(cCheckOperationAllowedDlgId, new Object[] { ProtocolIsCanOpen(systemDevice) });

                // result
                if (resultat != null
                    && resultat.Length > 0
                    && resultat[0] is ModalResult)
                    rbResult = (ModalResult)resultat[0];

            }
            catch (Exception)
            {
                rbResult = ModalResult.mrCancel;
            }
            return rbResult;
        }   
        #endregion public methods

        public CheckOperationAllowedDlg()
        {
            InitializeComponent();
        }

        /// <summary>
        /// User Data recevied from framework
        /// </summary>
        /// <param name="userData">Object[] arguments :
        ///                        [0] Boolean - Connection Protocol is CANOpen.
        /// </param>
        public override void SetUserData(params object[] userData)
        {
            /// test arguments
            if(userData != null 
                && userData.Length > 0
                && userData[0] is Boolean
                && ((Boolean)userData[0]))
            {
                // label3 is shown only for a true Boolean first argument; a missing or non-Boolean
                // argument hides it.
                label3.Visible = true;
            }
            else
            {
                label3.Visible = false;
            }
            Title = CommonServices.Properties.Resources.TITLE_DRIVE_IN_FAULT_ASK_TO_CONTINUE;

            base.SetUserData(userData);
        }
        /// <summary>
        /// Each button handler casts Result to an object array and writes into its first element,
        /// so Result must already hold an array with at least one element.
        /// </summary>
        private void btCancel_Click(object sender, EventArgs e)
        {
            ((Object[])Result)[0] = ModalResult.mrCancel;
            CloseDialogBox();
        }

        private void btReset_Click(object sender, EventArgs e)
        {
            ((Object[])Result)[0] = ModalResult.mrFactorySettings;
            CloseDialogBox();
        }

        private void btContinue_Click(object sender, EventArgs e)
        {
            ((Object[])Result)[0] = ModalResult.mrOk;
            CloseDialogBox();
        }
        #region private services
        private static Boolean ProtocolIsCanOpen(SystemDeviceBrick systemDevice)
        {
            return systemDevice.ProtocolManager.GetWorkingPhysicalProtocol() == CheckOperationAllowedDlg.CANOPEN_ID;
        }
        #endregion private services
    }
}
