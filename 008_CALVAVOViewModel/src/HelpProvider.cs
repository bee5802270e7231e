namespace CALVAVO.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;
    using CALVAVO.Model;
    using CALVAVO.ViewModel.Text;

    /// <summary>
    /// Opens the instruction manual, in the English or the other edition by current language, at
    /// the page for the active tab.
    /// </summary>
    public class HelpProvider
    {
        private RootVM rootVM;
        private const string HELP_FILEPATH_STANDARD = @"Gardanix Safety Controller Instruction Manual.pdf";
        private const string HELP_FILEPATH_STANDARD_EN = @"Gardanix Safety Controller Instruction Manual_en.pdf";

        public HelpProvider(RootVM rootVM)
        {
            this.rootVM = rootVM;
		}

        private string HelpFilePath
        {
            get
            {
                return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location), this.rootVM.CurrentLanguage.IetfLanguageTag == "en" ? @"Gardanix Safety Controller Instruction Manual_en.pdf" : @"Gardanix Safety Controller Instruction Manual.pdf");
            }
        }
        public void OnHelp()
        {
            string localFilePath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            // Only the tag "en" picks the English manual; every other language uses the other
            // file.
            string file = this.rootVM.CurrentLanguage.IetfLanguageTag == "en" ? HELP_FILEPATH_STANDARD_EN : HELP_FILEPATH_STANDARD;
            // Looks beside the executing assembly, which can differ from the entry-assembly folder
            // HelpFilePath uses.
            localFilePath = localFilePath + "\\" + file;
            try
            {
                // If the manual is missing nothing happens and no message is shown.
                if (File.Exists(localFilePath))
                {
					// Only an Acrobat found at this fixed path is given the page-jump argument;
					// otherwise the default PDF viewer opens at page one.
					if (File.Exists(@"C:\Program Files\Adobe\Acrobat DC\Acrobat\Acrobat.exe"))
					{
                        string pageNum = this.GetPageNum().ToString();
                        // Example: tab page 64 gives /A "page=64" followed by the quoted file
                        // path.
                        string param = @"/A ""page=" + pageNum + @""" """ + localFilePath + @"""";
                        this.pdfViewerProcess = Process.Start(@"C:\Program Files\Adobe\Acrobat DC\Acrobat\Acrobat.exe", param);
                    }
					else
					{
                        this.pdfViewerProcess = Process.Start(localFilePath);
                        // Waits until the viewer closes, blocking the calling thread; the Acrobat
                        // branch returns at once.
                        this.pdfViewerProcess.WaitForExit();
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures starting the viewer are reported to the user instead of propagating.
                System.Windows.Forms.MessageBox.Show("Error opening PDF: " + ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Page numbers are per edition and must match the shipped PDFs; the two editions are one
        /// page apart up to the LL tab and six apart after.
        /// </summary>
        private int GetPageNum()
        {
            // Used for any tab not matched below.
            int pageNum = 2;
            bool en = this.rootVM.CurrentLanguage.IetfLanguageTag == "en";
            // Compares references, so only the root's own tab view models match.
            if (this.rootVM.CurrentTabSelection.DataContext == this.rootVM.Equipment)
            {
                pageNum = en ? 64 : 65;
            }
            else if (this.rootVM.CurrentTabSelection.DataContext == this.rootVM.Functional)
            {
                pageNum = en ? 65 : 66;
            }
            else if (this.rootVM.CurrentTabSelection.DataContext == this.rootVM.WiringDiagram)
            {
                pageNum = en ? 87 : 88;
            }
            else if (this.rootVM.CurrentTabSelection.DataContext == this.rootVM.LL)
            {
                pageNum = en ? 88 : 89;
            }
            else if (this.rootVM.CurrentTabSelection.DataContext == this.rootVM.IE)
            {
                pageNum = en ? 92 : 93;
            }
            else if (this.rootVM.CurrentTabSelection.DataContext == this.rootVM.ConfigSummary)
            {
                pageNum = en ? 97 : 103;
            }
            else if (this.rootVM.CurrentTabSelection.DataContext == this.rootVM.OffCause)
            {
                pageNum = en ? 101 : 107;
            }

            return pageNum;
        }

        /// <summary>
        /// The topic is not used; every topic opens the page chosen by the current tab.
        /// </summary>
        public void ShowHelp(HelpTopic? helpTopic)
        {
            this.OnHelp();
        }

        public void ShowHelp(ElementType elementType)
        {
            HelpTopic helpTopic = HelpTopic.ABOUT_THIS_DOCUMENT;
            // Filled on first call only; Add would throw if an entry were added twice.
            if (this.dictionaryElementHelpTopic.Count == 0) {
                this.dictionaryElementHelpTopic.Add(ElementType.SCSDoor, HelpTopic.INTERLOCKED_GUARD_OR_GATE);
                this.dictionaryElementHelpTopic.Add(ElementType.OpticalSensor, HelpTopic.OPTICAL_SENSOR);
                this.dictionaryElementHelpTopic.Add(ElementType.TwoHandControl, HelpTopic.TWO_HAND_CONTROL);
                this.dictionaryElementHelpTopic.Add(ElementType.SCSMat, HelpTopic.SAFETY_MAT);
                this.dictionaryElementHelpTopic.Add(ElementType.PSS, HelpTopic.PROTECTIVE_SAFETY_STOP);
                this.dictionaryElementHelpTopic.Add(ElementType.EDM, HelpTopic.EXTERNAL_DEVICE_MONITORING_EDM);
                this.dictionaryElementHelpTopic.Add(ElementType.Rope, HelpTopic.ROPE_CABLE_PULL);
                this.dictionaryElementHelpTopic.Add(ElementType.EnablingDevice, HelpTopic.ENABLING_DEVICE);
                this.dictionaryElementHelpTopic.Add(ElementType.MutingSensor, HelpTopic.MUTING_SENSOR);
                this.dictionaryElementHelpTopic.Add(ElementType.Bypass, HelpTopic.BYPASS_SWITCH);
                this.dictionaryElementHelpTopic.Add(ElementType.AVM, HelpTopic.ADJUSTABLE_VALVE_MONITORING_AVM_FUNCTION);
                this.dictionaryElementHelpTopic.Add(ElementType.EStopPushButton, HelpTopic.EMERGENCY_STOP_PUSH_BUTTONS);
                this.dictionaryElementHelpTopic.Add(ElementType.ISDInput, HelpTopic.SAFETY_INPUT_BUS_MONITOR);
                this.dictionaryElementHelpTopic.Add(ElementType.ISD_INPUT_0, HelpTopic.ISD_INPUTS);
                this.dictionaryElementHelpTopic.Add(ElementType.PressCycleInitContact, HelpTopic.CYCLE_INITIATION_FOR_PRESS_CONTROL_FUNCTION_BLOCK);
                this.dictionaryElementHelpTopic.Add(ElementType.FootSwitch, HelpTopic.FOOT_SWITCH);
                this.dictionaryElementHelpTopic.Add(ElementType.PressMutingSensor, HelpTopic.PRESS_CONTROL_MUTE_SENSOR);
                this.dictionaryElementHelpTopic.Add(ElementType.PressSQS, HelpTopic.PRESS_CONTROL_SEQUENTIAL_STOP_SQS_FUNCTION);
                this.dictionaryElementHelpTopic.Add(ElementType.NonSCSButton, HelpTopic.NON_SAFETY_INPUT_DEVICES);
                this.dictionaryElementHelpTopic.Add(ElementType.NonSCSGreen, HelpTopic.NON_SAFETY_INPUT_DEVICES);
                this.dictionaryElementHelpTopic.Add(ElementType.NonSCSRed, HelpTopic.NON_SAFETY_INPUT_DEVICES);
                this.dictionaryElementHelpTopic.Add(ElementType.NonSCSYellow, HelpTopic.NON_SAFETY_INPUT_DEVICES);
                this.dictionaryElementHelpTopic.Add(ElementType.NonSCSSwitch1, HelpTopic.VIRTUAL_NON_SAFETY_INPUT_DEVICES);
                this.dictionaryElementHelpTopic.Add(ElementType.NonSCSSwitch2, HelpTopic.VIRTUAL_NON_SAFETY_INPUT_DEVICES);
                this.dictionaryElementHelpTopic.Add(ElementType.NonSCSSwitch3, HelpTopic.VIRTUAL_NON_SAFETY_INPUT_DEVICES);
                this.dictionaryElementHelpTopic.Add(ElementType.NonSCSSwitch4, HelpTopic.VIRTUAL_NON_SAFETY_INPUT_DEVICES);
                this.dictionaryElementHelpTopic.Add(ElementType.OSSD1, HelpTopic.STATUS_OUTPUTS);
                this.dictionaryElementHelpTopic.Add(ElementType.OSSD1Pulsed, HelpTopic.STATUS_OUTPUTS);
                this.dictionaryElementHelpTopic.Add(ElementType.OSSD2, HelpTopic.STATUS_OUTPUTS);
                this.dictionaryElementHelpTopic.Add(ElementType.OSSD2Pulsed, HelpTopic.STATUS_OUTPUTS);
                this.dictionaryElementHelpTopic.Add(ElementType.SCS1OSSD3, HelpTopic.STATUS_OUTPUTS);
                this.dictionaryElementHelpTopic.Add(ElementType.SCS1OSSD4, HelpTopic.STATUS_OUTPUTS);
                this.dictionaryElementHelpTopic.Add(ElementType.SCS2OSSD3, HelpTopic.STATUS_OUTPUTS);
                this.dictionaryElementHelpTopic.Add(ElementType.SCS2OSSD4, HelpTopic.STATUS_OUTPUTS);
                this.dictionaryElementHelpTopic.Add(ElementType.SCS3OSSD3, HelpTopic.STATUS_OUTPUTS);
                this.dictionaryElementHelpTopic.Add(ElementType.SCS4OSSD4, HelpTopic.STATUS_OUTPUTS);
                this.dictionaryElementHelpTopic.Add(ElementType.SCS5OSSD3, HelpTopic.STATUS_OUTPUTS);
                this.dictionaryElementHelpTopic.Add(ElementType.SCS6OSSD4, HelpTopic.STATUS_OUTPUTS);
                this.dictionaryElementHelpTopic.Add(ElementType.SCSMatOSSD3, HelpTopic.STATUS_OUTPUTS);
                this.dictionaryElementHelpTopic.Add(ElementType.SCSMatOSSD4, HelpTopic.STATUS_OUTPUTS);
                this.dictionaryElementHelpTopic.Add(ElementType.PSSOSSD3, HelpTopic.STATUS_OUTPUTS);
                this.dictionaryElementHelpTopic.Add(ElementType.PSSOSSD4, HelpTopic.STATUS_OUTPUTS);
                this.dictionaryElementHelpTopic.Add(ElementType.PressStatusOutput, HelpTopic.PRESS_CONTROL_STATUS_OUTPUT_FUNCTIONALITY);
                this.dictionaryElementHelpTopic.Add(ElementType.AndB1, HelpTopic.LOGIC_BLOCKS);
                this.dictionaryElementHelpTopic.Add(ElementType.OrB1, HelpTopic.LOGIC_BLOCKS);
                this.dictionaryElementHelpTopic.Add(ElementType.NotB1, HelpTopic.LOGIC_BLOCKS);
                this.dictionaryElementHelpTopic.Add(ElementType.NoteInput, HelpTopic.LOGIC_BLOCKS);
                this.dictionaryElementHelpTopic.Add(ElementType.NotB2, HelpTopic.LOGIC_BLOCKS);
                this.dictionaryElementHelpTopic.Add(ElementType.OrB2, HelpTopic.LOGIC_BLOCKS);
                this.dictionaryElementHelpTopic.Add(ElementType.AndB2, HelpTopic.LOGIC_BLOCKS);
                this.dictionaryElementHelpTopic.Add(ElementType.NoteOutput, HelpTopic.LOGIC_BLOCKS);
                this.dictionaryElementHelpTopic.Add(ElementType.BypassBlock, HelpTopic.BYPASS_BLOCK);
                this.dictionaryElementHelpTopic.Add(ElementType.EnablingDeviceBlock, HelpTopic.ENABLING_DEVICE_BLOCK);
                this.dictionaryElementHelpTopic.Add(ElementType.LatchReset, HelpTopic.LATCH_RESET_BLOCK);
                this.dictionaryElementHelpTopic.Add(ElementType.SCSMuting, HelpTopic.MUTING_BLOCK);
                this.dictionaryElementHelpTopic.Add(ElementType.TwoHandControlType3, HelpTopic.TWO_HAND_CONTROL_BLOCK_XS_SC26_FID_4_AND_LATER_AND_SC10_2_FID_2_AND_LATER);
                this.dictionaryElementHelpTopic.Add(ElementType.Timer, HelpTopic.DELAY_BLOCK);
                this.dictionaryElementHelpTopic.Add(ElementType.PressControl, HelpTopic.PRESS_CONTROL);
                this.dictionaryElementHelpTopic.Add(ElementType.PressInputs, HelpTopic.PRESS_CONTROL_INPUTS_FUNCTION_BLOCK);
                this.dictionaryElementHelpTopic.Add(ElementType.Mode, HelpTopic.MODE_FUNCTION_BLOCK);
                this.dictionaryElementHelpTopic.Add(ElementType.OneShot, HelpTopic.ONE_SHOT_BLOCK);
                this.dictionaryElementHelpTopic.Add(ElementType.SolidStateSafetyOutputs, HelpTopic.SOLID_STATE_SAFETY_OUTPUTS);
                this.dictionaryElementHelpTopic.Add(ElementType.RelaySafetyOutputs, HelpTopic.SAFETY_RELAY_OUTPUTS);
                this.dictionaryElementHelpTopic.Add(ElementType.Project, HelpTopic.PROJECT_SETTINGS);
                this.dictionaryElementHelpTopic.Add(ElementType.Module, HelpTopic.INTERFACE_MODULES);
            }

            if (this.dictionaryElementHelpTopic.ContainsKey(elementType)) {
                // On SC10 the relay outputs and modules map to SC10-specific topics instead of the
                // table entries.
                if (elementType == ElementType.RelaySafetyOutputs && this.rootVM.IsSC10) {
                    helpTopic = HelpTopic.SC10_2_SAFETY_RELAY_OUTPUTS;
                } else if (elementType == ElementType.Module && this.rootVM.IsSC10) {
                    helpTopic = HelpTopic.SC10_2_AUTOMATIC_TERMINAL_OPTIMIZATION_ATO_FEATURE_WITH_EXTERNAL_TERMINAL_BLOCKS_ETB;
                } else {
                    helpTopic = this.dictionaryElementHelpTopic[elementType];
                }
            }

            this.ShowHelp(helpTopic);
        }
        private Dictionary<ElementType, HelpTopic> dictionaryElementHelpTopic = new Dictionary<ElementType, HelpTopic>();
        private Process pdfViewerProcess;
    }
}
