/*
 * Checks the drive's command-authorization, module-selection, compatibility and fault-handling
 * services through TestHost. Each test builds a host from "path = value" lines and host settings,
 * runs a service by name with host.Run, and checks the result as formatted by TestHost.Format.
 * Tests may also check the console output, attributes read back from the models, or the drive's
 * written registers and function words. Dialog boxes are answered either by naming the buttons to
 * click in advance with host.Click, or by acting on the box from Functions.DialogBoxShown when it
 * appears.
 */
using System.Linq;
using System.Windows.Forms;
using CommonServices.Common;
using Xunit;

namespace Tests
{
    /// <summary>Command checks, modules to load, compatibility, CFF fault check.</summary>
    public class CheckTests
    {
        /// <summary>
        /// Path prefixes for the state parameters. A test appends a parameter id and "|ATB#value"
        /// to States or Mode; MsgShown is the flag the authorization check sets and clears; Drive31
        /// and Drive312 are the drive configurations under the temporary topology.
        /// </summary>
        private const string States = "MDL#Environment|CFG#States|CFG#DeviceStates|PRM#";
        private const string Mode = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#";
        private const string MsgShown = Mode + "isInactiveMsgShown|ATB#value";
        private const string Drive31 = "MDL#Topology|CFG#System_Temp|CFG#DriveAtv31_Temp|";
        private const string Drive312 = "MDL#Topology|CFG#System_Temp|CFG#DriveAtv312_Temp|";

        /// <summary>
        /// Runs CheckIsServiceAuthorized with the command's id. The result comes back in braces,
        /// "{IsAuthorized}" or "{IsntAuthorized}".
        /// </summary>
        private static string Authorize(TestHost host, string command) { return TestHost.Format(host.Run("CheckIsServiceAuthorized", command)); }

        [Fact]
        public void ConnectIsGatedOnStatesInSynchroModeOnly()
        {
            // With host.synchro set, a running motor refuses Connect. The refusal prints its box
            // title, which the message stub writes as "[title] texts".
            TestHost host = new TestHost("host.synchro = true", States + "MotorRunning|ATB#value = true");
            Assert.Equal("{IsntAuthorized}", Authorize(host, "ConnectCommandService"));
            Assert.Contains("[Operation not allowed]", host.Output);

            // CurrentInjection refuses factory settings with the command-channel message only, so
            // the generic "Operation not allowed" box must not appear.
            host = new TestHost("host.synchro = true", States + "CurrentInjection|ATB#value = true");
            Assert.Equal("{IsntAuthorized}", Authorize(host, "ATV31FactorySettingsFunction"));
            Assert.Contains("[Active command channel]", host.Output);
            Assert.DoesNotContain("[Operation not allowed]", host.Output);

            // ADC set to CT in RAM is enough on its own to refuse password creation.
            host = new TestHost("host.synchro = true", "MDL#DeviceParameters|CFG#RAM|PRM#ADC|ATB#Value = CT");
            Assert.Equal("{IsntAuthorized}", Authorize(host, "ProtectionCreatePasswordFunction"));

            // Without host.synchro the states are not consulted: Connect passes although the motor
            // runs. The check also resets both the shown-message flag and FirmCmdInactive, which
            // read back as "False".
            host = new TestHost(States + "MotorRunning|ATB#value = true", MsgShown + " = true", Mode + "FirmCmdInactive|ATB#value = true");
            Assert.Equal("{IsAuthorized}", Authorize(host, "ConnectCommandService"));
            Assert.Equal("False", host.Attribute(MsgShown));
            Assert.Equal("False", host.Attribute(Mode + "FirmCmdInactive|ATB#value"));
        }

        [Fact]
        public void ForwardRunAndAutotuneRefuseTheirOwnStates()
        {
            // ForcedLocal blocks Reverse but still lets Run through.
            TestHost host = new TestHost("host.synchro = true", States + "ForcedLocal|ATB#value = true");
            Assert.Equal("{IsntAuthorized}", Authorize(host, "ReverseCommandService"));
            Assert.Equal("{IsAuthorized}", Authorize(host, "RunCommandService"));

            // A FreeWheel status blocks Run but not Forward.
            host = new TestHost("host.synchro = true", "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#StateDetection|PRM#DeviceCurrentStatus|ATB#value = FreeWheel");
            Assert.Equal("{IsntAuthorized}", Authorize(host, "RunCommandService"));
            Assert.Equal("{IsAuthorized}", Authorize(host, "ForwardCommandService"));

            // The fast-stop not-ready state refuses Run even with the control panel active.
            host = new TestHost("host.synchro = true", States + "NotReadyForGatingRequest_FastStop|ATB#value = true", States + "IsControlPanelActive|ATB#value = true");
            Assert.Equal("{IsntAuthorized}", Authorize(host, "RunCommandService"));

            // Autotune is refused when no state is set, and allowed once IsControlPanelActive is
            // true.
            host = new TestHost("host.synchro = true");
            Assert.Equal("{IsntAuthorized}", Authorize(host, "ATV31Autotune"));
            host = new TestHost("host.synchro = true", States + "IsControlPanelActive|ATB#value = true");
            Assert.Equal("{IsAuthorized}", Authorize(host, "ATV31Autotune"));
        }

        [Fact]
        public void DisconnectWarnsWhenTheCommandChannelIsInactive()
        {
            // TCT set to LEL is the setting that makes Disconnect show the inactive-channel safety
            // warning in the cases below.
            const string Tct = "MDL#DeviceParameters|CFG#RAM|PRM#TCT|ATB#Value = LEL";
            TestHost host = new TestHost();
            host.Click();
            Assert.Equal("{IsAuthorized}", Authorize(host, "DisconnectCommandService"));

            // With CurrentInjection, Disconnect stays refused even though the confirm box is
            // answered with btnOk.
            host = new TestHost(States + "CurrentInjection|ATB#value = true");
            host.Click("btnOk");
            Assert.Equal("{IsntAuthorized}", Authorize(host, "DisconnectCommandService"));
            Assert.Contains("dialog ConfirmDialogBoxADC closed", host.Output);

            host = new TestHost(Tct, States + "IsControlPanelActive|ATB#value = true");
            // Closing the form directly skips CloseDialogBox. The box's Closed stays false, so the
            // message stub returns null instead of a Result, and Disconnect is refused.
            host.Functions.DialogBoxShown = box => box.FindForm().Close();
            Assert.Equal("{IsntAuthorized}", Authorize(host, "DisconnectCommandService"));
            // Answering OK authorizes Disconnect and sets the shown-message flag to True. A later
            // call is then authorized again without another Click.
            host.Click("OK");
            Assert.Equal("{IsAuthorized}", Authorize(host, "DisconnectCommandService"));
            Assert.Equal("True", host.Attribute(MsgShown));
            Assert.Equal("{IsAuthorized}", Authorize(host, "DisconnectCommandService"));

            host = new TestHost(Tct);
            host.Click("No");
            Assert.Equal("{IsAuthorized}", Authorize(host, "DisconnectCommandService"));
            // With TCT alone the plain InactiveSafetyWarning box is shown, and answering No still
            // authorizes.
            Assert.Contains("dialog InactiveSafetyWarning closed", host.Output);

            // Adding FirmCmdInactive switches the box to InactiveSafetyWarningForTCTParam.
            host = new TestHost(Tct, Mode + "FirmCmdInactive|ATB#value = true");
            host.Click("No");
            Assert.Equal("{IsAuthorized}", Authorize(host, "DisconnectCommandService"));
            Assert.Contains("dialog InactiveSafetyWarningForTCTParam closed", host.Output);

            host = new TestHost(Tct, States + "ForcedLocal|ATB#value = true");
            // Two Yes answers are queued for two Disconnect calls. Counting whole lines shows the
            // box appeared both times, since "dialog InactiveSafetyWarning closed" does not match
            // the ForTCTParam variant's line.
            host.Click("Yes", "Yes");
            Authorize(host, "DisconnectCommandService");
            Assert.Equal("{IsAuthorized}", Authorize(host, "DisconnectCommandService"));
            Assert.Equal(2, host.Output.Split('\n').Count(l => l.Contains("dialog InactiveSafetyWarning closed")));
        }

        [Fact]
        public void ConfirmDialogBoxAdcShowsTheTextsItIsGiven()
        {
            TestHost host = new TestHost();
            string[] texts = null;
            // Reads the two labels by control name, then presses btnOk. The box therefore ends
            // through its own button, so ShowModal gets a real result.
            host.Functions.DialogBoxShown = box =>
            {
                texts = new[] { "confirmationLabel", "question" }.Select(n => box.Controls[n].Text).ToArray();
                TestHost.Button(box, "btnOk").PerformClick();
            };
            // The single user-data item is a list of two texts, which land in confirmationLabel
            // and question in that order.
            Assert.Equal(ConfirmDialogBoxADC.ModalResult.mrOk, ConfirmDialogBoxADC.ShowModal(host.Kernel, new object[] { new[] { "Header", "Body" }.ToList() }));
            Assert.Equal(new[] { "Header", "Body" }, texts);
        }

        [Fact]
        public void ModulesToLoadFollowReferenceFirmwareModeAndOptionBoard()
        {
            // First host: EXPERT_ONLY switch mode, an ATV31 reference and version, an ATV312 in
            // standard mode, and a CANopen option board. The expected modules are "DriveAtv31.v1",
            // "DriveAtv312.V2.Standard" and "CAN.v1".
            TestHost host = new TestHost("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#SwitchMode = EXPERT_ONLY",
                Drive31 + "PRM#DriveAtv31_Identification|ATB#DriveAtv31_Reference = ATV31H018M2", Drive31 + "PRM#DriveAtv31_Identification|ATB#DriveAtv31_Version = V1.7IEXX",
                Drive312 + "PRM#DriveAtv312_Identification|ATB#DriveAtv312_IsStandardMode = YES", Drive312 + "PRM#DriveAtv312_Identification|ATB#DriveAtv312_Reference = ATV312HU15S6",
                Drive312 + "PRM#DriveAtv312_Identification|ATB#DriveAtv312_Version = V5.2IE55", Drive312 + "CFG#Atv312OB_Temp|PRM#Atv312OB_Identification|ATB#Atv312OB_Name = CANopen");
            Assert.Equal("{True}", TestHost.Format(host.Run("GetDevicesModulesToLoad")));
            Assert.Equal("DriveAtv31.v1", host.Attribute(Drive31 + "ATB#DeviceModuleToLoad"));
            Assert.Equal("DriveAtv312.V2.Standard", host.Attribute(Drive312 + "ATB#DeviceModuleToLoad"));
            Assert.Equal("CAN.v1", host.Attribute(Drive312 + "CFG#Atv312OB_Temp|ATB#DeviceModuleToLoad"));

            // Second host: no switch mode, a non-standard ATV312 whose reference sits in the
            // _52IE55 attribute, and an unknown option board. The service writes YES into the
            // ATV31's standard-mode attribute, and the board gets no module, read back as "{}".
            host = new TestHost(Drive31 + "PRM#DriveAtv31_Identification|ATB#DriveAtv31_Reference = ATV31H018M2", Drive31 + "PRM#DriveAtv31_Identification|ATB#DriveAtv31_Version = V1.7IEXX",
                Drive312 + "PRM#DriveAtv312_Identification|ATB#DriveAtv312_IsStandardMode = NO", Drive312 + "PRM#DriveAtv312_Identification|ATB#DriveAtv312_Reference_52IE55 = ATV312HU15S6",
                Drive312 + "PRM#DriveAtv312_Identification|ATB#DriveAtv312_Version = V5.2IE55", Drive312 + "CFG#Atv312OB_Temp|PRM#Atv312OB_Identification|ATB#Atv312OB_Name = Other");
            host.Run("GetDevicesModulesToLoad");
            Assert.Equal("YES", host.Attribute(Drive31 + "PRM#DriveAtv31_Identification|ATB#DriveAtv31_IsStandardMode"));
            Assert.Equal("DriveAtv31.V1.Standard", host.Attribute(Drive31 + "ATB#DeviceModuleToLoad"));
            Assert.Equal("DriveAtv312.v2", host.Attribute(Drive312 + "ATB#DeviceModuleToLoad"));
            Assert.Equal("{}", host.Attribute(Drive312 + "CFG#Atv312OB_Temp|ATB#DeviceModuleToLoad"));
        }

        [Fact]
        public void CheckCompatibilityDataSucceeds()
        {
            Assert.Equal("{SUCCESS}", TestHost.Format(new TestHost().Run("CheckCompatibilityData")));
        }

        [Fact]
        public void CompatibilityDataTakesTheAreaFromTheTopologyOrTheOptionBoard()
        {
            const string Current = "MDL#Topology|CFG#System_Current|CFG#DriveAtv31_Current|PRM#DriveAtv31_Identification|ATB#DriveAtv31_";
            // Area, NCV and VCAL come from the current topology's ATV31 identification, and SPN
            // from the RAM parameters. The whole hex string is compared at once.
            TestHost host = new TestHost(Current + "Area = Asia", Current + "NCV = 23", Current + "VCAL = 23", "MDL#DeviceParameters|CFG#RAM|PRM#SPN|ATB#Value = 300");
            Assert.Equal("{0BC200030BC300170BC400170BEA00010BEB00010CE5012C0D490003}", TestHost.Format(host.Run("GetCompatibilityData")));

            // On a host whose device is the ATV312, the data are built from the O1CT and GPRX
            // values instead of the topology attributes.
            host = new TestHost("host.device = DriveAtv312", "MDL#DeviceParameters|CFG#RAM|PRM#O1CT|ATB#Value = 15", "MDL#DeviceParameters|CFG#RAM|PRM#GPRX|ATB#Value = 4");
            Assert.Equal("{0BC200040BC300000BC400000BEA00010BEB00010CE500000D490003}", TestHost.Format(host.Run("GetCompatibilityData")));

            // Once the drive is removed its parameters are no longer read.
            host.SystemDevice.SubDevices.Remove("DriveAtv312");
            Assert.Equal("{0BC200010BC300000BC400000BEA00000BEB00000CE500000D490000}", TestHost.Format(host.Run("GetCompatibilityData")));
        }

        [Fact]
        public void DriveInCffFaultAsksToContinueResetOrCancel()
        {
            // Registers 7101 and 7121 are preset on the drive to put it in the CFF fault, so every
            // operation first asks how to go on.
            string[] cff = { "drive.register.7101 = 0x0041", "drive.register.7121 = 3" };
            TestHost host = new TestHost(cff);
            // Continue allows the operation without writing anything to the drive.
            host.Click("btContinue");
            Assert.Equal("{True}", TestHost.Format(host.Run("CheckOperationAllowed", "Download")));
            Assert.Empty(host.Drive.FunctionWords);

            // Reset allows the operation and writes 64 into function word "51/1".
            host.Click("btReset");
            Assert.Equal("{True}", TestHost.Format(host.Run("CheckOperationAllowed", "Upload")));
            Assert.Equal(64, host.Drive.FunctionWords["51/1"]);

            // Cancel refuses the operation.
            host.Click("btCancel");
            Assert.Equal("{False}", TestHost.Format(host.Run("CheckOperationAllowed", "Connect")));

            // Over CANopen the same reset writes 64 into register 8002 instead of a function word.
            host = new TestHost(cff.Concat(new[] { "drive.protocol = CANopen" }).ToArray());
            host.Click("btReset");
            Assert.Equal("{True}", TestHost.Format(host.Run("CheckOperationAllowed", "Download")));
            Assert.Equal(64, host.Drive.Registers[8002]);
            // An operation named Other is refused on this host.
            Assert.Equal("{False}", TestHost.Format(host.Run("CheckOperationAllowed", "Other")));
        }

        [Fact]
        public void OperationIsAllowedWithoutFaultAndRefusedWithoutDrive()
        {
            TestHost host = new TestHost("drive.register.7101 = 0x0001");
            // Register 7101 alone set to 0x0001 must not raise any box; the handler fails the test
            // if one appears.
            host.Functions.DialogBoxShown = box => Assert.Fail("no box expected");
            Assert.Equal("{True}", TestHost.Format(host.Run("CheckOperationAllowed", "Download")));

            // An offline drive refuses the operation and leaves exactly one warning, stored as
            // "level: text".
            host = new TestHost("drive.online = false");
            Assert.Equal("{False}", TestHost.Format(host.Run("CheckOperationAllowed", "Download")));
            Assert.Equal(new[] { "Warning: Connection to the drive failed." }, host.Kernel.ServicesManager.Errors);
        }

        [Fact]
        public void SaveIsRefusedWhileTheScopeTriggersOrTheMotorRunsUnderCommand()
        {
            // A triggering scope acquisition refuses SaveRequest.
            TestHost host = new TestHost("MDL#ExtraDataPM|CFG#ScopeAcquisition|ATB#ScopeStateCurrent = TRIGGERING");
            Assert.Equal("{False}", TestHost.Format(host.Run("CheckOperationAllowed", "SaveRequest")));

            // A running motor alone does not block saving. It only does so once the command state
            // reports connected, which also prints "Motor is running".
            host = new TestHost(States + "MotorRunning|ATB#value = true");
            Assert.Equal("{True}", TestHost.Format(host.Run("CheckOperationAllowed", "SaveRequest")));
            host = new TestHost(States + "MotorRunning|ATB#value = true", "MDL#Environment|CFG#ATVCommandState|PRM#State_IsConnected|ATB#command.state = true");
            Assert.Equal("{False}", TestHost.Format(host.Run("CheckOperationAllowed", "SaveRequest")));
            Assert.Contains("Motor is running", host.Output);
        }
    }
}
