/*
 * Opens the product's PDF instruction manual beside the application, picking the English or the
 * other edition from the current language tag and, where the viewer at the fixed program path
 * exists, jumping to a page chosen from the active tab. Both ShowHelp overloads end in OnHelp,
 * which reads the root view model's language and tab selection at call time, so nothing about them
 * is cached. The element-type overload fills its lookup table on first use and resolves a topic,
 * but the page still depends only on the tab. The last started viewer process is kept in a field
 * and replaced on each request.
 */
namespace CALVAVO.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using CALVAVO.Model;
    using CALVAVO.ViewModel.Text;

    /// <summary>
    /// Opens the instruction manual, in the English or the other edition by current language, at
    /// the page for the active tab.
    /// </summary>
    public class HelpProvider
    {
        /// <summary>
        /// Supplies the current language, the selected tab and the SC10 flag; each is read fresh on
        /// every help request, so a language or tab change applies to the next one.
        /// </summary>
        private RootVM rootVM;
        /// <summary>
        /// Bare file names, joined to an assembly folder before use; the two names differ only by
        /// the _en suffix.
        /// </summary>
        private const string HELP_FILEPATH_STANDARD = @"Gardanix Safety Controller Instruction Manual.pdf";
        private const string HELP_FILEPATH_STANDARD_EN = @"Gardanix Safety Controller Instruction Manual_en.pdf";

        /// <summary>
        /// Only stores the reference and reads nothing yet, so the language and tabs may be set up
        /// after construction.
        /// </summary>
        public HelpProvider(RootVM rootVM)
        {
            this.rootVM = rootVM;
		}

        /// <summary>
        /// Chooses the edition by the same exact "en" test as OnHelp, but joins it to the entry
        /// assembly's folder and repeats the literals instead of using the constants, so a renamed
        /// manual needs both places edited.
        /// </summary>
        private string HelpFilePath
        {
            get
            {
                return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location), this.rootVM.CurrentLanguage.IetfLanguageTag == "en" ? @"Gardanix Safety Controller Instruction Manual_en.pdf" : @"Gardanix Safety Controller Instruction Manual.pdf");
            }
        }
        /// <summary>
        /// Returns without waiting in either branch and gives no result; callers see a failure only
        /// through the message box.
        /// </summary>
        public void OnHelp()
        {
            // The folder of the assembly holding this class, not of the process that started it.
            string localFilePath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            // Only the tag "en" picks the English manual; every other language uses the other
            // file.
            string file = this.rootVM.CurrentLanguage.IetfLanguageTag == "en" ? HELP_FILEPATH_STANDARD_EN : HELP_FILEPATH_STANDARD;
            // Looks beside the executing assembly, which can differ from the entry-assembly folder
            // HelpFilePath uses.
            localFilePath = localFilePath + "\\" + file;
            // Process.Start can throw, for example when no program is registered for PDF files;
            // the catch turns that into a dialog.
            try
            {
                // If the manual is missing nothing happens and no message is shown.
                if (File.Exists(localFilePath))
                {
					// Only an Acrobat found at this fixed path is given the page-jump argument;
					// otherwise the default PDF viewer opens at page one.
					if (File.Exists(@"C:\Program Files\Adobe\Acrobat DC\Acrobat\Acrobat.exe"))
					{
                        // The page is computed only here, because only this viewer is given a page
                        // argument.
                        string pageNum = this.GetPageNum().ToString();
                        // Example: tab page 64 gives /A "page=64" followed by the quoted file
                        // path.
                        string param = @"/A ""page=" + pageNum + @""" """ + localFilePath + @"""";
                        // The executable gets the page switch and the quoted manual path as one
                        // argument string; the started process replaces any handle kept from an
                        // earlier call.
                        this.pdfViewerProcess = Process.Start(@"C:\Program Files\Adobe\Acrobat DC\Acrobat\Acrobat.exe", param);
                    }
					else
					{
                        // Starting the document path itself lets the system choose the viewer for
                        // the file type, so no page can be passed.
                        this.pdfViewerProcess = Process.Start(localFilePath);
                        // Waits on a worker thread until the viewer closes, so help returns at once
                        // as the Acrobat branch does.
                        Task.Run(() => this.pdfViewerProcess.WaitForExit());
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
            // An exact match is needed: a tag such as "en-US" differs from "en" and gets the other
            // edition's page numbers, matching the file choice in OnHelp.
            bool en = this.rootVM.CurrentLanguage.IetfLanguageTag == "en";
            // Compares references, so only the root's own tab view models match.
            if (this.rootVM.CurrentTabSelection.DataContext == this.rootVM.Equipment)
            {
                // Example: with the equipment tab open in English the manual opens at page 64, in
                // the other edition at 65.
                pageNum = en ? 64 : 65;
            }
            else if (this.rootVM.CurrentTabSelection.DataContext == this.rootVM.Functional)
            {
                pageNum = en ? 65 : 66;
            }
            else if (this.rootVM.CurrentTabSelection.DataContext == this.rootVM.WiringDiagram)
            {
                // Only the page pairs in this chain come out of the tab; a new tab needs its own
                // branch here or it falls back to page 2.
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
                // From this tab on, the editions are six pages apart: 97 in English against 103.
                pageNum = en ? 97 : 103;
            }
            else if (this.rootVM.CurrentTabSelection.DataContext == this.rootVM.OffCause)
            {
                pageNum = en ? 101 : 107;
            }

            // Example: a selected tab whose data context is none of the seven root view models
            // returns page 2 in either language.
            return pageNum;
        }

        /// <summary>
        /// The topic is not used; every topic opens the page chosen by the current tab.
        /// </summary>
        public void ShowHelp(HelpTopic? helpTopic)
        {
            // A null topic is accepted and behaves the same as any other.
            this.OnHelp();
        }

        /// <summary>
        /// The topic resolved here is passed to the nullable overload, which ignores it, so the
        /// page opened still comes from the current tab.
        /// </summary>
        public void ShowHelp(ElementType elementType)
        {
            // Kept for any element type with no entry in the table.
            HelpTopic helpTopic = HelpTopic.ABOUT_THIS_DOCUMENT;
            // Filled on first call only; Add would throw if an entry were added twice.
            if (this.dictionaryElementHelpTopic.Count == 0) {
                // Each key appears once, while several keys share one topic; the table holds every
                // element type this method resolves.
                this.dictionaryElementHelpTopic.Add(ElementType.SAFETY_INPUT_GATE_SWITCH, HelpTopic.INTERLOCKED_GUARD_OR_GATE);
                this.dictionaryElementHelpTopic.Add(ElementType.SAFETY_INPUT_OPTICAL_SENSOR, HelpTopic.OPTICAL_SENSOR);
                this.dictionaryElementHelpTopic.Add(ElementType.SAFETY_INPUT_TWO_HAND_CONTROL, HelpTopic.TWO_HAND_CONTROL);
                this.dictionaryElementHelpTopic.Add(ElementType.SAFETY_INPUT_SAFETY_MAT, HelpTopic.SAFETY_MAT);
                this.dictionaryElementHelpTopic.Add(ElementType.SAFETY_INPUT_PROTECTIVE_STOP, HelpTopic.PROTECTIVE_SAFETY_STOP);
                this.dictionaryElementHelpTopic.Add(ElementType.SAFETY_INPUT_EXTERNAL_DEVICE_MONITORING, HelpTopic.EXTERNAL_DEVICE_MONITORING_EDM);
                this.dictionaryElementHelpTopic.Add(ElementType.SAFETY_INPUT_ROPE_PULL, HelpTopic.ROPE_CABLE_PULL);
                this.dictionaryElementHelpTopic.Add(ElementType.SAFETY_INPUT_ENABLING_DEVICE, HelpTopic.ENABLING_DEVICE);
                this.dictionaryElementHelpTopic.Add(ElementType.SAFETY_INPUT_MUTING_SENSOR_PAIR, HelpTopic.MUTING_SENSOR);
                this.dictionaryElementHelpTopic.Add(ElementType.SAFETY_INPUT_BYPASS_SWITCH, HelpTopic.BYPASS_SWITCH);
                this.dictionaryElementHelpTopic.Add(ElementType.SAFETY_INPUT_ADJUSTABLE_VALVE_MONITOR, HelpTopic.ADJUSTABLE_VALVE_MONITORING_AVM_FUNCTION);
                this.dictionaryElementHelpTopic.Add(ElementType.SAFETY_INPUT_EMERGENCY_STOP, HelpTopic.EMERGENCY_STOP_PUSH_BUTTONS);
                this.dictionaryElementHelpTopic.Add(ElementType.SAFETY_INPUT_BUS_MONITOR, HelpTopic.SAFETY_INPUT_BUS_MONITOR);
                this.dictionaryElementHelpTopic.Add(ElementType.SAFETY_INPUT_ISD_DEVICE, HelpTopic.ISD_INPUTS);
                this.dictionaryElementHelpTopic.Add(ElementType.SAFETY_INPUT_CYCLE_INITIATION, HelpTopic.CYCLE_INITIATION_FOR_PRESS_CONTROL_FUNCTION_BLOCK);
                this.dictionaryElementHelpTopic.Add(ElementType.SAFETY_INPUT_FOOT_PEDAL, HelpTopic.FOOT_SWITCH);
                this.dictionaryElementHelpTopic.Add(ElementType.SAFETY_INPUT_PRESS_CONTROL_MUTE_SENSOR, HelpTopic.PRESS_CONTROL_MUTE_SENSOR);
                this.dictionaryElementHelpTopic.Add(ElementType.SAFETY_INPUT_PRESS_CONTROL_SQS, HelpTopic.PRESS_CONTROL_SEQUENTIAL_STOP_SQS_FUNCTION);
                // The four physical non-safety input kinds share one topic, and the four virtual
                // kinds further down share another.
                this.dictionaryElementHelpTopic.Add(ElementType.NON_SAFETY_INPUT_MANUAL_RESET, HelpTopic.NON_SAFETY_INPUT_DEVICES);
                this.dictionaryElementHelpTopic.Add(ElementType.NON_SAFETY_INPUT_ON_OFF, HelpTopic.NON_SAFETY_INPUT_DEVICES);
                this.dictionaryElementHelpTopic.Add(ElementType.NON_SAFETY_INPUT_CANCEL_OFF_DELAY, HelpTopic.NON_SAFETY_INPUT_DEVICES);
                this.dictionaryElementHelpTopic.Add(ElementType.NON_SAFETY_INPUT_MUTE_ENABLE, HelpTopic.NON_SAFETY_INPUT_DEVICES);
                this.dictionaryElementHelpTopic.Add(ElementType.VIRTUAL_NON_SAFETY_INPUT_MANUAL_RESET, HelpTopic.VIRTUAL_NON_SAFETY_INPUT_DEVICES);
                this.dictionaryElementHelpTopic.Add(ElementType.VIRTUAL_NON_SAFETY_INPUT_ON_OFF, HelpTopic.VIRTUAL_NON_SAFETY_INPUT_DEVICES);
                this.dictionaryElementHelpTopic.Add(ElementType.VIRTUAL_NON_SAFETY_INPUT_MUTE_ENABLE, HelpTopic.VIRTUAL_NON_SAFETY_INPUT_DEVICES);
                this.dictionaryElementHelpTopic.Add(ElementType.VIRTUAL_NON_SAFETY_INPUT_CANCEL_OFF_DELAY, HelpTopic.VIRTUAL_NON_SAFETY_INPUT_DEVICES);
                // Sixteen status output kinds, down to the function-block tracker, share one
                // topic; only the press function-block tracker gets its own.
                this.dictionaryElementHelpTopic.Add(ElementType.STATUS_OUTPUT_BYPASS, HelpTopic.STATUS_OUTPUTS);
                this.dictionaryElementHelpTopic.Add(ElementType.STATUS_OUTPUT_MUTE, HelpTopic.STATUS_OUTPUTS);
                this.dictionaryElementHelpTopic.Add(ElementType.STATUS_OUTPUT_OUTPUT_DELAY_IN_PROGRESS, HelpTopic.STATUS_OUTPUTS);
                this.dictionaryElementHelpTopic.Add(ElementType.STATUS_OUTPUT_SYSTEM_LOCKOUT, HelpTopic.STATUS_OUTPUTS);
                this.dictionaryElementHelpTopic.Add(ElementType.STATUS_OUTPUT_TRACK_INPUT, HelpTopic.STATUS_OUTPUTS);
                this.dictionaryElementHelpTopic.Add(ElementType.STATUS_OUTPUT_TRACK_INPUT_FAULT, HelpTopic.STATUS_OUTPUTS);
                this.dictionaryElementHelpTopic.Add(ElementType.STATUS_OUTPUT_TRACK_INPUT_FAULT_ALL, HelpTopic.STATUS_OUTPUTS);
                this.dictionaryElementHelpTopic.Add(ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP1, HelpTopic.STATUS_OUTPUTS);
                this.dictionaryElementHelpTopic.Add(ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP2, HelpTopic.STATUS_OUTPUTS);
                this.dictionaryElementHelpTopic.Add(ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP3, HelpTopic.STATUS_OUTPUTS);
                this.dictionaryElementHelpTopic.Add(ElementType.STATUS_OUTPUT_TRACK_OUTPUT, HelpTopic.STATUS_OUTPUTS);
                this.dictionaryElementHelpTopic.Add(ElementType.STATUS_OUTPUT_TRACK_OUTPUT_FAULT, HelpTopic.STATUS_OUTPUTS);
                this.dictionaryElementHelpTopic.Add(ElementType.STATUS_OUTPUT_TRACK_OUTPUT_FAULT_ALL, HelpTopic.STATUS_OUTPUTS);
                this.dictionaryElementHelpTopic.Add(ElementType.STATUS_OUTPUT_TRACK_OUTPUT_LOGICAL_STATE, HelpTopic.STATUS_OUTPUTS);
                this.dictionaryElementHelpTopic.Add(ElementType.STATUS_OUTPUT_WAITING_FOR_MANUAL_RESET, HelpTopic.STATUS_OUTPUTS);
                this.dictionaryElementHelpTopic.Add(ElementType.STATUS_OUTPUT_TRACK_FUNCTION_BLOCK, HelpTopic.STATUS_OUTPUTS);
                this.dictionaryElementHelpTopic.Add(ElementType.STATUS_OUTPUT_TRACK_PRESS_FUNCTION_BLOCK, HelpTopic.PRESS_CONTROL_STATUS_OUTPUT_FUNCTIONALITY);
                // All eight logic gate and flip-flop kinds map to the same logic-block topic.
                this.dictionaryElementHelpTopic.Add(ElementType.LOGIC_BLOCK_AND, HelpTopic.LOGIC_BLOCKS);
                this.dictionaryElementHelpTopic.Add(ElementType.LOGIC_BLOCK_OR, HelpTopic.LOGIC_BLOCKS);
                this.dictionaryElementHelpTopic.Add(ElementType.LOGIC_BLOCK_NOT, HelpTopic.LOGIC_BLOCKS);
                this.dictionaryElementHelpTopic.Add(ElementType.LOGIC_BLOCK_XOR, HelpTopic.LOGIC_BLOCKS);
                this.dictionaryElementHelpTopic.Add(ElementType.LOGIC_BLOCK_NAND, HelpTopic.LOGIC_BLOCKS);
                this.dictionaryElementHelpTopic.Add(ElementType.LOGIC_BLOCK_NOR, HelpTopic.LOGIC_BLOCKS);
                this.dictionaryElementHelpTopic.Add(ElementType.LOGIC_BLOCK_RS_FLIP_FLOP, HelpTopic.LOGIC_BLOCKS);
                this.dictionaryElementHelpTopic.Add(ElementType.LOGIC_BLOCK_SR_FLIP_FLOP, HelpTopic.LOGIC_BLOCKS);
                this.dictionaryElementHelpTopic.Add(ElementType.FUNCTION_BLOCK_BYPASS, HelpTopic.BYPASS_BLOCK);
                this.dictionaryElementHelpTopic.Add(ElementType.FUNCTION_BLOCK_ENABLING_DEVICE, HelpTopic.ENABLING_DEVICE_BLOCK);
                this.dictionaryElementHelpTopic.Add(ElementType.FUNCTION_BLOCK_LATCH_RESET, HelpTopic.LATCH_RESET_BLOCK);
                this.dictionaryElementHelpTopic.Add(ElementType.FUNCTION_BLOCK_MUTING, HelpTopic.MUTING_BLOCK);
                this.dictionaryElementHelpTopic.Add(ElementType.FUNCTION_BLOCK_MUTING_THC, HelpTopic.TWO_HAND_CONTROL_BLOCK_XS_SC26_FID_4_AND_LATER_AND_SC10_2_FID_2_AND_LATER);
                this.dictionaryElementHelpTopic.Add(ElementType.FUNCTION_BLOCK_DELAY, HelpTopic.DELAY_BLOCK);
                this.dictionaryElementHelpTopic.Add(ElementType.FUNCTION_BLOCK_PRESS_CONTROL, HelpTopic.PRESS_CONTROL);
                this.dictionaryElementHelpTopic.Add(ElementType.FUNCTION_BLOCK_PRESS_CONTROL_INPUTS, HelpTopic.PRESS_CONTROL_INPUTS_FUNCTION_BLOCK);
                this.dictionaryElementHelpTopic.Add(ElementType.FUNCTION_BLOCK_MODE, HelpTopic.MODE_FUNCTION_BLOCK);
                this.dictionaryElementHelpTopic.Add(ElementType.FUNCTION_BLOCK_ONESHOT, HelpTopic.ONE_SHOT_BLOCK);
                this.dictionaryElementHelpTopic.Add(ElementType.SAFETY_OUTPUT_SOLID_STATE, HelpTopic.SOLID_STATE_SAFETY_OUTPUTS);
                // On SC10 projects this entry is bypassed by the override in the lookup below.
                this.dictionaryElementHelpTopic.Add(ElementType.SAFETY_OUTPUT_RELAY, HelpTopic.SAFETY_RELAY_OUTPUTS);
                this.dictionaryElementHelpTopic.Add(ElementType.PROJECT, HelpTopic.PROJECT_SETTINGS);
                // The module entry is also replaced on SC10, so the table entries for both of
                // these act as non-SC10 defaults.
                this.dictionaryElementHelpTopic.Add(ElementType.MODULE, HelpTopic.INTERFACE_MODULES);
            }

            // Both SC10 overrides sit inside this check, so they apply only because their keys are
            // in the table; a type missing from it keeps the default topic.
            if (this.dictionaryElementHelpTopic.ContainsKey(elementType)) {
                // On SC10 the relay outputs and modules map to SC10-specific topics instead of the
                // table entries.
                if (elementType == ElementType.SAFETY_OUTPUT_RELAY && this.rootVM.IsSC10) {
                    // IsSC10 is read on each call, so switching the controller family changes the
                    // result without rebuilding the table.
                    helpTopic = HelpTopic.SC10_2_SAFETY_RELAY_OUTPUTS;
                } else if (elementType == ElementType.MODULE && this.rootVM.IsSC10) {
                    helpTopic = HelpTopic.SC10_2_AUTOMATIC_TERMINAL_OPTIMIZATION_ATO_FEATURE_WITH_EXTERNAL_TERMINAL_BLOCKS_ETB;
                } else {
                    helpTopic = this.dictionaryElementHelpTopic[elementType];
                }
            }

            // The enum value converts implicitly to the nullable parameter of the other overload.
            this.ShowHelp(helpTopic);
        }
        /// <summary>
        /// Empty until the first element-type request, then filled once and reused for this
        /// instance's lifetime.
        /// </summary>
        private Dictionary<ElementType, HelpTopic> dictionaryElementHelpTopic = new Dictionary<ElementType, HelpTopic>();
        /// <summary>
        /// Holds only the most recently started viewer; in the branch without a page jump a
        /// background task waits on it.
        /// </summary>
        private Process pdfViewerProcess;
    }
}
