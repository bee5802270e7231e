/*
 * Backs the export dialog for industrial Ethernet protocol data, which writes a Profinet XML tag
 * table, an EtherCAT export through EthercatVM, or an EtherNet/IP CSV plus L5X file pair. The
 * constructor takes the selected protocol view model and reads the ISD state. It then builds the
 * translated assembly category list and the variant option list, and fills the channel flags. The
 * view sets names, addresses and selections on the properties, and OnExportData picks the export
 * path from the runtime type of SelectedProtocolModel. The EIP path finds its assembly tag strings
 * through the selected category's assembly keys in the two tag dictionaries. It then merges lines
 * from EIPAssembliesVM and VirtualInputsVM.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Xml;
using DALRITRO.Common;
using CALVAVO.Language;
using CALVAVO.Model.Element;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Dialogs;
using CALVAVO.ViewModel.Text;
using System.IO;
using System.Windows.Input;
using System.Linq.Expressions;

namespace CALVAVO.ViewModel.IndustrialEthernet
{
    public class ExportProtocolDataVM : DialogBase
    {
        private string _etherProjectName;
        /// <summary>
        /// Passed unchanged to EthercatVM.Export.
        /// </summary>
        public string EtherProjectName
        {
            get { return _etherProjectName; }
            set { _etherProjectName = value; }
        }

        private string _controllerName;
        /// <summary>
        /// Used as the tag table name attribute and passed to every protocol export call.
        /// </summary>
        public string ControllerName
        {
            get { return _controllerName; }
            set { _controllerName = value; }
        }

        private string _profinetInputAddress = "";
        /// <summary>
        /// Passed to ProfinetInputsVM when its section of the Profinet XML is written.
        /// </summary>
        public string ProfinetInputAddress
        {
            get { return _profinetInputAddress; }
            set { _profinetInputAddress = value; }
        }


        private string _profinetOutputAddress = "";
        /// <summary>
        /// Passed to the Profinet output export, and also parsed to work out the header byte for
        /// the input section.
        /// </summary>
        public string ProfinetOutputAddress
        {
            get { return _profinetOutputAddress; }
            set { _profinetOutputAddress = value; }
        }

        public bool IsProfinet
        {
            get { return SelectedProtocolModel is ProfinetVM; }
        }

        public bool IsEthercat
        {
            get { return SelectedProtocolModel is EthercatVM; }
        }

        public bool IsEipAssemblies
        {
            get { return SelectedProtocolModel is EIPAssembliesVM; }
        }

        /// <summary>
        /// Index into Collection2022. For ISD Profinet export, 0 selects ExportDataIsdAsXml and any
        /// other value selects ExportDataIsd22AsXml.
        /// </summary>
        public int Selected2022 { get; set; }

        private ObservableCollection<string> _Collection2022;
        public ObservableCollection<string> Collection2022
        {
            get => _Collection2022;
            set => _Collection2022 = value;
        }


        /// <summary>
        /// Lists the variant options in the current language. SC10 gets only the first entry, so
        /// for SC10 index 0 is the only valid choice. The selection is reset to the first entry.
        /// </summary>
        private void CreateCollection2020()
        {
            CultureInfo ci = RootVM.CurrentLanguage;
            _Collection2022 = new ObservableCollection<string>();
            _Collection2022.Add(Translations.Current[ci][TextKey.WSC42_AND_LATER]);
            if (!RootVM.IsSC10)
            {
                _Collection2022.Add(Translations.Current[ci][TextKey.WSC40_AND_LATER]);
            }

            Selected2022 = 0;
        }

        public bool DeviceInfoEnabled { get; set; }

        /// <summary>
        /// Eight flags passed to the EtherCAT export. The constructor fills them from the model's
        /// ISD channels only when ISD is present and EtherCAT is selected; otherwise all stay
        /// false.
        /// </summary>
        public bool[] ChannelEnabled { get; set; }

        private ViewModelBase _selectedProtocolModel;
        public ViewModelBase SelectedProtocolModel
        {
            get { return _selectedProtocolModel; }
            set
            {
                // IsProfinet is derived from this value, so its binding is notified after each
                // change.
                Set(() => SelectedProtocolModel, ref _selectedProtocolModel, value);
                RaisePropertyChanged(() => IsProfinet);
            }
        }

        public bool Continue { get; private set; }

        private StandardCommand _cancelCommand;
        public StandardCommand CancelCommand
        {
            get
            {
                // The command is created on first access and then reused. Cancelling marks
                // Continue false before closing.
                if (_cancelCommand == null)
                    _cancelCommand = new StandardCommand(() => { Continue = false; Close(); });
                return _cancelCommand;
            }
        }

        /// <summary>
        /// Routes the base dialog's cancel-close action through the same command as the Cancel
        /// button.
        /// </summary>
        public override ICommand CancelCloseCommand
        {
            get { return CancelCommand; }
        }

        private StandardCommand _infoCommand;
        public StandardCommand InfoCommand
        {
            get
            {
                if (_infoCommand == null)
                    _infoCommand = new StandardCommand(OnInfo);
                return _infoCommand;
            }
        }

        /// <summary>
        /// Any model that is neither Profinet nor EtherCAT gets the EtherNet/IP assemblies help
        /// topic.
        /// </summary>
        private void OnInfo()
        {
            if (IsProfinet)
            {
                RootVM.ShowHelp(HelpTopic.CREATE_A_XML_FILE_FOR_PROFINET);
            }
            else if (IsEthercat)
            {
                RootVM.ShowHelp(HelpTopic.CREATE_A_PLCOPENXML_FOR_ETHERCAT_FOR_TWINCAT_3_0);
            }
            else
            {
                RootVM.ShowHelp(HelpTopic.CREATE_L5X_FILES_FOR_ETHERNET_IP_ASSEMBLIES);
            }
        }


        private StandardCommand _exportDataCommand;

        public StandardCommand ExportDataCommand
        {
            get
            {
                return _exportDataCommand ?? new StandardCommand(OnExportData);
            }
        }


        public VirtualInputsVM InputsVM { get; set; }
        public ProfinetInputsVM ProfinetInpVMs { get; set; }


        #region variables for profinet

        /// <summary>
        /// Maps a category's OutputAssembly key to the tag string used for the output assembly.
        /// Every OutputAssembly key that CreateInstanceList sets is present here, so the lookup in
        /// ExportEIPData finds a match for each category.
        /// </summary>
        public Dictionary<string, string> EIPOutputTagDataType = new Dictionary<string, string>()
        {
            {"100", "_064A:SCR_P_D7BC2DEE:I:0"},
            {"101", "_064A:SCR_P_00900891:I:0"},
            {"103", "_064A:SCR_P_B9089D71:I:0"},
            {"104", "_064A:SCR_P_70BEE038:I:0"},
            {"105", "_000C:TBD:I:0"},
            {"VI100", "_064A:SCR_P_D7BC2DEE:I:0"},
            {"VI101", "_064A:SCR_P_00900891:I:0"},
            {"VI103", "_064A:SCR_P_B9089D71:I:0"},
        };

        /// <summary>
        /// Maps a category's InputAssembly key (112, VI113 or 114 from CreateInstanceList) to the
        /// input tag string. All three keys are present.
        /// </summary>
        public Dictionary<string, string> EIPInputTagDataType = new Dictionary<string, string>()
        {
            {"100", "_064A:SCR_P_7377BDB4:O:0"},
            {"101", "_064A:SCR_P_7377BDB4:O:0"},
            {"112", "_064A:SCR_P_7377BDB4:O:0"},
            {"103", "_064A:SCR_P_7377BDB4:O:0"},
            {"114", "_064A:SCR_P_CAA173C9:O:0"},
            { "105", "_000C:TBD:O:0"},
            {"VI100", "_064A:SCR_P_9A6CE27A:O:0"},
            {"VI101", "_064A:SCR_P_9A6CE27A:O:0"},
            {"VI103", "_064A:SCR_P_9A6CE27A:O:0"},
            {"VI113", "_064A:SCR_P_9A6CE27A:O:0"},
        };

        /// <summary>
        /// Holds the same text keys, in the same order, as the categories built in
        /// CreateInstanceList.
        /// </summary>
        public List<TextKey> EIPTagLabels = new List<TextKey>()
        {
            TextKey.Dropdown_Selector_Safety_Parameter_0,
            TextKey.Dropdown_Selector_Safety_Parameter_1,
            TextKey.Dropdown_Selector_Safety_Parameter_2,
            TextKey.Dropdown_Selector_Safety_Parameter_3,
            TextKey.Dropdown_Selector_Safety_Parameter_4,
            TextKey.Dropdown_Selector_Safety_Parameter_5,
            TextKey.CONFIGURATION_ASSEMBLY,
            TextKey.OUTPUT_INFORMATION_OBJECT

        };

      
        /// <summary>
        /// Backing list for EIPTagCategoryList. Categories are appended in Id order, so each
        /// category's Id equals its index.
        /// </summary>
        public List<EIPCategory> _eIPTagInstanceList = new List<EIPCategory>();

        
        public List<EIPCategory> EIPTagCategoryList
        {
            get { return _eIPTagInstanceList; }
            set { Set(() => EIPTagCategoryList, ref _eIPTagInstanceList, value); }
        }


        /// <summary>
        /// Appends the categories to the existing list, so it runs once, from the constructor. Ids
        /// 0 to 6 are always added. SC10 stops there and selects the configuration assembly (index
        /// 6); otherwise the output information object is added as Id 7 and selected.
        /// </summary>
        public void CreateInstanceList()
        {
            // Labels are translated with the culture returned by Translations.GetCultureInfo, not
            // RootVM.CurrentLanguage.
            CultureInfo ci = Translations.GetCultureInfo();
            KeyTextVM tag0 = new KeyTextVM(TextKey.Dropdown_Selector_Safety_Parameter_0);
            EIPTagCategoryList.Add(new EIPCategory() { Id = 0, InstanceCategory = tag0.Translate(ci), InputAssembly = "112", OutputAssembly = "100" });

            KeyTextVM tag1 = new KeyTextVM(TextKey.Dropdown_Selector_Safety_Parameter_1);
            EIPTagCategoryList.Add(new EIPCategory() { Id = 1, InstanceCategory = tag1.Translate(ci), InputAssembly = "112", OutputAssembly = "101" });

            KeyTextVM tag3 = new KeyTextVM(TextKey.Dropdown_Selector_Safety_Parameter_2);
            EIPTagCategoryList.Add(new EIPCategory() { Id = 2, InstanceCategory = tag3.Translate(ci), InputAssembly = "112", OutputAssembly = "103" });

            KeyTextVM tag5 = new KeyTextVM(TextKey.Dropdown_Selector_Safety_Parameter_3);
            EIPTagCategoryList.Add(new EIPCategory() { Id = 3, InstanceCategory = tag5.Translate(ci), InputAssembly = "VI113", OutputAssembly = "VI100" });

            KeyTextVM tag6 = new KeyTextVM(TextKey.Dropdown_Selector_Safety_Parameter_4);
            EIPTagCategoryList.Add(new EIPCategory() { Id = 4, InstanceCategory = tag6.Translate(ci), InputAssembly = "VI113", OutputAssembly = "VI101" });

            KeyTextVM tag8 = new KeyTextVM(TextKey.Dropdown_Selector_Safety_Parameter_5);
            EIPTagCategoryList.Add(new EIPCategory() { Id = 5, InstanceCategory = tag8.Translate(ci), InputAssembly = "VI113", OutputAssembly = "VI103" });

            KeyTextVM tag2 = new KeyTextVM(TextKey.CONFIGURATION_ASSEMBLY);
            EIPTagCategoryList.Add(new EIPCategory() { Id = 6, InstanceCategory = tag2.Translate(ci), InputAssembly = "114", OutputAssembly = "104" });

            if (RootVM.IsSC10)
            {
                SelectedEIPCategory = EIPTagCategoryList[6];
            }
            else
            {
                KeyTextVM tag9 = new KeyTextVM(TextKey.OUTPUT_INFORMATION_OBJECT);
                EIPTagCategoryList.Add(new EIPCategory() { Id = 7, InstanceCategory = tag9.Translate(ci), InputAssembly = "114", OutputAssembly = "105" });

                SelectedEIPCategory = EIPTagCategoryList[7];

            }

        }



        private EIPCategory _selectedEIPCategory;
        public EIPCategory SelectedEIPCategory
        {
            get { return _selectedEIPCategory; }
            set { Set(() => SelectedEIPCategory, ref _selectedEIPCategory, value); }
        }

        private bool _HasIsd;
        /// <summary>
        /// Taken from the model at construction. It gates the ISD sections of the Profinet XML and
        /// the copying of EtherCAT channel flags.
        /// </summary>
        public bool HasIsd
        {
            get { return _HasIsd; }
            set { Set(() => HasIsd, ref _HasIsd, value); }
        }

        #endregion
        #region constants


        /// <summary>
        /// CSV column names, written as the header row in this order after the CONST_VALUE line.
        /// </summary>
        private const string TYPE_COLUMN = "TYPE";
        private const string SCOPE_COLUMN = "SCOPE";
        private const string EIP_NAME_COLUMN = "NAME";        
        private const string DESCRIPTION_COLUMN = "DESCRIPTION";
        private const string EIP_DATATYPE_COLUMN = "DATATYPE";
        private const string SPECIFIER_COLUMN = "SPECIFIER";
        private const string ATTRIBUTES_COLUMN = "ATTRIBUTES";
        private const string CONST_VALUE = "0.3";

        /// <summary>
        /// Name of the root element of the Profinet XML, whose name attribute carries
        /// ControllerName.
        /// </summary>
        private const string TAGTABLE_STRING = "Tagtable";
        private const string NAME_ATTRIBUTE = "name";

        #endregion

        #region constructor with variable injections

        /// <summary>
        /// SelectedProtocolModel is set first because the channel flag check below tests its type.
        /// HasIsd must also be read before that check.
        /// </summary>
        public ExportProtocolDataVM(ViewModelBase selectedProtocolModel,
            VirtualInputsVM inputsVM, ProfinetInputsVM profinetInputsVM)
        {
            this.SelectedProtocolModel = selectedProtocolModel;
            this.InputsVM = inputsVM;
            this.ProfinetInpVMs = profinetInputsVM;

            HasIsd = RootVM.Model.HasISDInput();
            CreateInstanceList();
            CreateCollection2020();

            DeviceInfoEnabled = false;
            // The array always has eight entries; only the ISD with EtherCAT case copies the first
            // eight model channel flags into it.
            ChannelEnabled = new bool[8];
            if (HasIsd && SelectedProtocolModel is EthercatVM)
            {
                for (int i = 0; i < 8; i++)
                {
                    ChannelEnabled[i] = RootVM.Model.IsdChannels[i];
                }
            }

        }
        #endregion

        #region creation of profinet file

        /// <summary>
        /// Runs the export for the selected protocol and then closes the dialog. An exception from
        /// any export is caught, an alert is shown and the dialog stays open. Cancelling the save
        /// dialog gives a null file and writes nothing.
        /// </summary>
        public void OnExportData()
        {
            try
            {
                if (SelectedProtocolModel is ProfinetVM)
                {
                    // The save dialog suggests a default name and filters for XML.
                    // ExportProfinetData then writes to the exact path chosen.
                    FileInfo file = RootVM.DialogProvider.GetSaveFile(null, "ProfinetData", "XML File (*.xml)|*.xml|All files (*.*)|*.*");
                    if (file != null)
                        ExportProfinetData(file);
                }
                else if (SelectedProtocolModel is EthercatVM)
                {
                    ((EthercatVM)SelectedProtocolModel).Export(_etherProjectName, _controllerName, DeviceInfoEnabled, ChannelEnabled);
                }
                else if (SelectedProtocolModel is EIPAssembliesVM)
                {
                    FileInfo file = RootVM.DialogProvider.GetSaveFile(null, "EthernetAssembliesData", "CSV File (*.csv)|*.csv|All files (*.*)|*.*");
                    if (file != null)
                    {
                        // Both files come from the one chosen path, with the instance name added:
                        // the CSV is written first, then the L5X. An exception in the CSV step
                        // stops before the L5X is written.
                        ExportEIPData(file);
                        ExportEIPData2(file);
                    }

                }
                // Reached only when no export threw, including when the save dialog was cancelled.
                Close();
            }
            catch (Exception)
            {
                // The dialog stays open so the export can be retried.
                ShowDialog(new AlertVM(TextVM.FromTextKey(TextKey.CANT_SAVE_FILE)));
            }
        }


        /// <summary>
        /// Writes the CSV in this order: the CONST_VALUE line, then the header, then the
        /// output-side lines. These are the assembly lines, then the virtual input lines for the
        /// output tag, then ISD output lines. The input-side lines come last: virtual input lines
        /// for the input tag, then ISD input lines.
        /// </summary>
        private void ExportEIPData(FileInfo file)
        {
            // The chosen extension is replaced by .csv after the instance name; see GetFilename
            // for an example.
            string filePath = GetFilename(file.FullName, InstanceInfos.GetInfo(SelectedEIPCategory.Id).Name, ".csv");
            using (StreamWriter writer = new StreamWriter(filePath))
            {
                writer.WriteLine(CONST_VALUE);

                string header = String.Format("{0},{1},{2},{3},{4},{5},{6}", TYPE_COLUMN, SCOPE_COLUMN, EIP_NAME_COLUMN,
                    DESCRIPTION_COLUMN, EIP_DATATYPE_COLUMN, SPECIFIER_COLUMN, ATTRIBUTES_COLUMN);
                writer.WriteLine(header);

                EIPAssembliesVM eipAssemblies = SelectedProtocolModel as EIPAssembliesVM;
                // Both tag strings are looked up through the selected category's keys. They are
                // also the keys expected in the dictionary that InputsVM.Export returns.
                string outputAssembly = EIPOutputTagDataType[SelectedEIPCategory.OutputAssembly];
                string inputAssembly = EIPInputTagDataType[SelectedEIPCategory.InputAssembly];

                List<string> exportResult = eipAssemblies.ExportData(this.ControllerName,
                    outputAssembly,
                    _selectedEIPCategory.Id
                    );
                Dictionary<string, List<string>> inputResult =
                    InputsVM.Export(this.ControllerName, outputAssembly, inputAssembly, _selectedEIPCategory.Id);

                // Indexing throws if InputsVM returned no entry for the output tag string, and
                // that exception reaches OnExportData's alert.
                List<string> outputResult = inputResult[outputAssembly];
                exportResult.AddRange(outputResult);

                List<string> isdResult = eipAssemblies.ExportIsdData(this.ControllerName, outputAssembly, _selectedEIPCategory.Id);
                // A null ISD result adds nothing, so the CSV still has all the other lines.
                if (isdResult != null)
                    exportResult.AddRange(isdResult);

                exportResult.ForEach(l => { writer.WriteLine(l); });

                List<string> inputResultList = inputResult[inputAssembly];

                isdResult = null;
                isdResult = eipAssemblies.ExportInputIsdData(this.ControllerName,
                        _selectedEIPCategory.Id);

                if (isdResult != null)
                    inputResultList.AddRange(isdResult);

                inputResultList.ForEach(l => { writer.WriteLine(l); });

                writer.Flush();
            }
        }

        /// <summary>
        /// Joins the directory, the chosen base name, the instance name and the new extension. For
        /// example, C:\out\EthernetAssembliesData.csv with instance name X and extension .L5X gives
        /// C:\out\EthernetAssembliesDataX.L5X.
        /// </summary>
        private string GetFilename(string fullname, string instancename, string extension)
        {
            return Path.GetDirectoryName(fullname) + "\\" +
                               Path.GetFileNameWithoutExtension(fullname) + instancename + extension;

        }

        /// <summary>
        /// Writes the L5X for the selected category. All of its content comes from
        /// EIPAssembliesVM.ExportXML, which is given the category Id, its instance info, the
        /// virtual inputs and the controller name.
        /// </summary>
        private void ExportEIPData2(FileInfo file)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            // CloseOutput lets disposing the XmlWriter also close the file stream it opened.
            settings.CloseOutput = true;
            var instanceInfo = InstanceInfos.GetInfo(SelectedEIPCategory.Id);
            string filePath = GetFilename(file.FullName, instanceInfo.Name, ".L5X");
            using (XmlWriter xr = XmlWriter.Create(filePath, settings))
            {

                var eipAssemblies = SelectedProtocolModel as EIPAssembliesVM;
                eipAssemblies.ExportXML(xr, _selectedEIPCategory.Id, instanceInfo, InputsVM, ControllerName);
                xr.Flush();
            }
        }




        /// <summary>
        /// Writes a single XML tag table, using single-quote attribute quoting. On an exception the
        /// partly written file is removed and the exception is passed on.
        /// </summary>
        private void ExportProfinetData(FileInfo file)
        {
            string filePath = file.FullName;
            bool created = false;
            try
            {

                using (XmlTextWriter writer = new XmlTextWriter(filePath, null))
                {
                    // Set only after the writer has opened the file. If the constructor itself
                    // throws, the catch does not delete anything.
                    created = true;
                    writer.Formatting = Formatting.Indented;
                    writer.QuoteChar = '\'';

                    writer.WriteStartDocument();
                    writer.WriteStartElement(TAGTABLE_STRING);
                    writer.WriteAttributeString(NAME_ATTRIBUTE, ControllerName);

                    ProfinetVM profinet = SelectedProtocolModel as ProfinetVM;

                    // The output section is written first. The input section follows at a header
                    // byte derived from the output address.
                    profinet.ExportDataAsXML(writer, ControllerName, ProfinetOutputAddress); 

                    int headerByte;
                    // The header byte is the output address plus 48, and 48 when the address is
                    // not an integer. For example, "10" gives 58, and "" or "abc" gives 48.
                    if (Int32.TryParse(ProfinetOutputAddress, out headerByte))
                    {
                        headerByte += 48;
                    }
                    else
                    {
                        headerByte = 48;
                    }
                    ProfinetInpVMs.ExportDataAsXML(writer, ControllerName, ProfinetInputAddress, headerByte);


                    // The ISD sections are written in a fixed order: slot 20 (variant from
                    // Selected2022), then slot 21 output, then slot 21 input, then slot 23, which
                    // is skipped for SC10.
                    if (_HasIsd)
                    {
                        if (Selected2022 == 0)
                            profinet.ExportDataIsdAsXml(writer, ControllerName, ProfinetSlot20OutputAddress);
                        else
                            profinet.ExportDataIsd22AsXml(writer, ControllerName, ProfinetSlot20OutputAddress);

                        profinet.ExportDataIsd21IAsXml(writer, ControllerName, ProfinetSlot21OutputAddress);
                        profinet.ExportDataIsd21AsXml(writer, ControllerName, ProfinetSlot21InputAddress);

                        if (!RootVM.IsSC10)
                        {
                            profinet.ExportDataIsd23AsXml(writer, ControllerName, ProfinetSlot23InputAddress);
                        }

                    }

                    // end tagtable
                    writer.WriteEndElement();
                    // end document
                    writer.WriteEndDocument();
                    writer.Close();
                }

            }
            catch (Exception)
            {
                // The using block has already disposed the writer, so its file handle is released
                // before the delete. The rethrow lets OnExportData show the alert.
                if (created)
                    File.Delete(filePath);
                throw;
            }
        }

        /// <summary>
        /// Slot addresses for the ISD sections of the Profinet XML, set by the view. They default
        /// to empty strings, so the exports never receive null.
        /// </summary>
        public string ProfinetSlot21InputAddress { get; set; } = "";
        public string ProfinetSlot21OutputAddress { get; set; } = "";
        public string ProfinetSlot20OutputAddress { get; set; } = "";
        public string ProfinetSlot23InputAddress { get; set; } = "";
        public string ProfinetSlot22OutputAddress { get; set; } = "";

        #endregion
    }
}
