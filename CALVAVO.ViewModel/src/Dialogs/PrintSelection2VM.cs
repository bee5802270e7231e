/*
 * Drives a print-options dialog whose flags pick which project sections are printed. For each
 * chosen section, HandlePrinting enumerates an iterator that builds a view from the DataTemplate
 * registered for a view model and lays it out at the printer's page size. The functional, ladder,
 * protocol and configuration-summary sections are also rendered to a bitmap and cut into
 * page-height slices. All pages go into one FlowDocument, which is either printed or written as
 * XPS in memory and converted by PdfSharp to a PDF file. _pageSize must be set before any section
 * runs, and SetupLadder sets print_scale before SplitLadderBitmap reads it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Xps.Packaging;
using log4net;
using CALVAVO.Common.WPF.Printing;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Functional;
using CALVAVO.ViewModel.Functional.Routing;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Printing;
using CALVAVO.ViewModel.Text;
using CALVAVO.ViewModel.WiringDiagram;
using static System.Windows.Documents.FlowDocument;
using static System.Windows.Controls.Grid;
using static CALVAVO.Common.WPF.Printing.PagingProperties;
using Color = System.Windows.Media.Color;
using UserControl = System.Windows.Controls.UserControl;

namespace CALVAVO.ViewModel.Dialogs
{
    /// <summary>
    /// Derives from DialogBase, whose Close, RootVM and MessengerInstance members are used
    /// throughout; the dialog closes itself before any page is built.
    /// </summary>
    public class PrintSelection2VM : DialogBase
    {
        #region Data members/constants

        /// <summary>
        /// Logger for the functional-diagram steps, which write only when debug output is enabled.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(PrintSelection2VM));

        /// <summary>
        /// Height in device-independent units reserved for the page header and footer; it is
        /// subtracted from the printable height to get the content height, e.g. 996 - 85 = 911 on a
        /// 816 x 1056 page.
        /// </summary>
        private static readonly double _head_foot_hgt = 85.0;
        /// <summary>
        /// Margins are in the same device-independent units as PrintDialog.PrintableAreaWidth; left
        /// plus right takes 130 from the page width and top plus bottom takes 60 from the height,
        /// so a 816-wide page leaves 686 for content.
        /// </summary>
        private static readonly double _left_margin = 90.0;
        private static readonly double _top_margin = 20.0;
        private static readonly double _right_margin = 40.0;
        private static readonly double _bottom_margin = 40.0;

        /// <summary>
        /// Heights of the last laid-out ladder grid and configuration grid, recorded by
        /// PrintLadderLogic and PrintConfigSummary.
        /// </summary>
        private int current_ladder_grid_hgt = 0;
        private int current_config_grid_hgt = 0;
        /// <summary>
        /// Functional diagram page controls, laid out at their own size by PrintFunctionalDiagram
        /// and later scaled and rendered by SetupFunctional; entries are only ever added.
        /// </summary>
        private List<Control> _functionalPages = new List<Control>();
        /// <summary>
        /// Scale applied to the ladder or configuration grid when it is wider than the content
        /// width; 1.0 means unscaled. SetupLadder writes it and SplitLadderBitmap reads it to
        /// convert row heights into bitmap pixels.
        /// </summary>
        private double print_scale = 1.0;

        readonly Project _project;

        #endregion

        #region ctor and initialization

        public PrintSelection2VM(Project project)
        {
            _project = project;

            // Clears any cursor override so the dialog shows the normal cursor.
            Mouse.OverrideCursor = null;

            // Written to the field directly, so no change notification is raised; ISD printing is
            // offered only when the project has ISD input and at least one ISD channel.
            _printIsdEnabled = _project.HasISDInput() && (_project.IsdChannelCount > 0);

            // Wiring-diagram projects offer only the equipment and wiring sections; every other
            // section is disabled here, which matches PrintAll checking only those two for such
            // projects.
            if (_project is WiringDiagram.WiringDiagramProject)
            {
                FunctionalEnabled = false;
                LadderLogicEnabled = false;
                PrintNetworkEnabled = false;
                SummaryEnabled = false;
                PrintIsdEnabled = false;
            }
            else
            {
                // Network sections are offered only when the project has Ethernet enabled.
                PrintNetworkEnabled = _project.IsEthernetEnabled;
            }
        }

        /// <summary>
        /// Blocks until the dispatcher has run all work queued above ContextIdle priority, such as
        /// layout and rendering, by invoking an empty action at that priority. Page building calls
        /// it so elements just measured or transformed are laid out before they are rendered or
        /// handed on.
        /// </summary>
        private void AllowUIToUpdate2()
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
            }), System.Windows.Threading.DispatcherPriority.ContextIdle, null);
        }

        #endregion

        #region Public properties

        #region Command Properties

        StandardCommand? _helpCommand;
        public StandardCommand HelpCommand
        {
            get
            {
                // Created on first use and reused afterwards.
                if (_helpCommand == null)
                {
                    _helpCommand = new StandardCommand(() => this.RootVM.ShowHelp(HelpTopic.PRINT_OPTIONS));
                }
                return _helpCommand;
            }
        }

        #endregion

        #region Other properties

        bool _off_cause;
        public bool PrintOffCause
        {
            get { return _off_cause; }
            set
            {
                Set(() => PrintOffCause, ref _off_cause, value);
            }
        }

        bool _printall;
        public bool PrintAll
        {
            // Derived from the section flags rather than from _printall, so it reports true only
            // when every offered section is checked; for wiring-diagram projects only equipment
            // and wiring count. When network printing is offered, the industrial Ethernet flag and
            // both protocol input and output flags must also be set.
            get
            {
                if (_project is WiringDiagram.WiringDiagramProject)
                    return PrintComponent && PrintWiring;
                else if (_equipment && _functional && _wiring && _ladder && _config_summary && (!(PrintNetworkEnabled) || _ethernet && PrintIEOutputs && PrintIEInputs))
                    return true;
                else
                    return false;
            }
            set
            {
                // Checking selects every section whose Enabled flag is true and leaves disabled
                // ones off; unchecking clears each section. Each section setter then recomputes
                // _printall and raises PrintAll, so the value read back comes from the getter
                // above.
                Set(() => PrintAll, ref _printall, value);
                if (_printall)
                {
                    PrintComponent = EquipmentEnabled;
                    PrintFunctional = FunctionalEnabled;
                    PrintWiring = WiringEnabled;
                    PrintLadder = LadderLogicEnabled;
                    PrintSummary = SummaryEnabled;
                    PrintIndustrialEthernet = PrintNetworkEnabled;
                    PrintIsd = PrintIsdEnabled;
                }
                else
                {
                    PrintComponent = false;
                    PrintFunctional = false;
                    PrintWiring = false;
                    PrintLadder = false;
                    PrintSummary = false;
                    // The network and ISD flags are cleared only when their sections are offered,
                    // so a section that is not offered keeps whatever value it had.
                    if (PrintNetworkEnabled)
                    {
                        PrintIndustrialEthernet = false;
                    }
                    if (PrintIsdEnabled)
                    {
                        PrintIsd = false;
                    }
                }
            }
        }
        bool _equipment;
        public bool PrintComponent
        {
            get { return _equipment; }
            set
            {
                Set(() => PrintComponent, ref _equipment, value);
                // Each section setter follows this pattern: store the flag, recompute the cached
                // all-checked state, then notify PrintAll and IsPrintEnabled so the select-all box
                // and the print button refresh.
                _printall = ShouldAllBeChecked();
                RaisePropertyChanged(nameof(PrintAll));
                RaisePropertyChanged(nameof(IsPrintEnabled));
            }
        }
        bool _functional;
        public bool PrintFunctional
        {
            get { return _functional; }
            set
            {
                Set(() => PrintFunctional, ref _functional, value);
                _printall = ShouldAllBeChecked();
                RaisePropertyChanged(nameof(PrintAll));
                RaisePropertyChanged(nameof(IsPrintEnabled));
            }
        }
        bool _wiring;
        public bool PrintWiring
        {
            get { return _wiring; }
            set
            {
                Set(() => PrintWiring, ref _wiring, value);
                _printall = ShouldAllBeChecked();
                RaisePropertyChanged(nameof(PrintAll));
                RaisePropertyChanged(nameof(IsPrintEnabled));
            }
        }
        bool _ladder;
        public bool PrintLadder
        {
            get { return _ladder; }
            set
            {
                Set(() => PrintLadder, ref _ladder, value);
                _printall = ShouldAllBeChecked();
                RaisePropertyChanged(nameof(PrintAll));
                RaisePropertyChanged(nameof(IsPrintEnabled));
            }
        }
        bool _ethernet;
        public bool PrintIndustrialEthernet
        {
            get { return _ethernet; }
            set
            {
                // Set returns true only when the value changed, so setting the same value again
                // leaves the input and output flags as they are.
                if (Set(() => PrintIndustrialEthernet, ref _ethernet, value))
                {
                    // Checking the section selects both protocol inputs and outputs; unchecking
                    // clears both.
                    if (PrintIndustrialEthernet)
                    {
                        PrintIEInputs = true;
                        PrintIEOutputs = true;
                    }
                    else
                    {
                        PrintIEInputs = false;
                        PrintIEOutputs = false;
                    }
                    _printall = ShouldAllBeChecked();
                    RaisePropertyChanged(nameof(PrintAll));
                    RaisePropertyChanged(nameof(IsPrintEnabled));
                }
            }
        }
        bool _config_summary;
        public bool PrintSummary
        {
            get { return _config_summary; }
            set
            {
                Set(() => PrintSummary, ref _config_summary, value);
                _printall = ShouldAllBeChecked();
                RaisePropertyChanged(nameof(PrintAll));
                RaisePropertyChanged(nameof(IsPrintEnabled));
            }
        }
        bool _network;
        public bool PrintNetwork
        {
            get { return _network; }
            set
            {
                Set(() => PrintNetwork, ref _network, value);
            }
        }
        bool _printNetworkEnabled = true;
        public bool PrintNetworkEnabled { get { return _printNetworkEnabled; } protected set { Set(() => PrintNetworkEnabled, ref _printNetworkEnabled, value); } }

        bool _isd_summary;
        public bool PrintIsd
        {
            get
            {
                return _isd_summary;
            }
            set
            {
                Set(() => PrintIsd, ref _isd_summary, value);
                _printall = ShouldAllBeChecked();
                RaisePropertyChanged(nameof(PrintAll));
                RaisePropertyChanged(nameof(IsPrintEnabled));
            }
        }
        bool _printIsdEnabled;
        public bool PrintIsdEnabled
        {
            get
            {
                return _printIsdEnabled;
            }
            protected set { Set(() => PrintIsdEnabled, ref _printIsdEnabled, value); }
        }
        bool _equipmentEnabled = true;
        public bool EquipmentEnabled { get { return _equipmentEnabled; } protected set { Set(() => EquipmentEnabled, ref _equipmentEnabled, value); } }
        bool _functionalEnabled = true;
        public bool FunctionalEnabled { get { return _functionalEnabled; } protected set { Set(() => FunctionalEnabled, ref _functionalEnabled, value); } }
        bool _wiringEnabled = true;
        public bool WiringEnabled { get { return _wiringEnabled; } protected set { Set(() => WiringEnabled, ref _wiringEnabled, value); } }
        bool _ladderLogicEnabled = true;
        public bool LadderLogicEnabled { get { return _ladderLogicEnabled; } protected set { Set(() => LadderLogicEnabled, ref _ladderLogicEnabled, value); } }
        bool _summaryEnabled = true;
        public bool SummaryEnabled { get { return _summaryEnabled; } protected set { Set(() => SummaryEnabled, ref _summaryEnabled, value); } }

        public IEnumerable<ViewModelBase> IEProtocols => RootVM.IE.Protocols;

        ViewModelBase _SelectedIEProtocol = null;  // Since RootVM hasn't been initialized yet
        public ViewModelBase SelectedIEProtocol
        {
            // Falls back to the protocol currently selected in RootVM.IE until one is chosen here.
            get { return _SelectedIEProtocol ?? RootVM.IE.SelectedProtocol; }
            set
            {
                Set(() => SelectedIEProtocol, ref _SelectedIEProtocol, value);
            }
        }

        public StandardCommand<ViewModelBase> IEProtocolSelectCommand
        {
            get
            {
                // A new command is built on each read. It can run only for Profinet when the
                // project has Profinet enabled, and only for the other protocols when it does not.
                return new StandardCommand<ViewModelBase>(ie => SelectedIEProtocol = ie,
                                                          ie => _project.ProjectProperties.ProfinetEnabled.Value ? ie == RootVM.IE.Profinet : ie != RootVM.IE.Profinet);
            }
        }
        public bool PrintIEOutputs
        {
            get { return _PrintIEOutputs; }
            set { Set(() => PrintIEOutputs, ref _PrintIEOutputs, value); }
        }
        public bool PrintIEInputs
        {
            get { return _PrintIEInputs; }
            set { Set(() => PrintIEInputs, ref _PrintIEInputs, value); }
        }
        /// <summary>
        /// Controls whether or not to print to PDF or straight to a printer
        /// </summary>
        public bool PrintPDF
        {
            get { return _printPDF; }
            set { Set(() => PrintPDF, ref _printPDF, value); }
        }

        bool _PrintIEOutputs = true;
        bool _PrintIEInputs = true;
        /// <summary>
        /// Output defaults to PDF, and both protocol inputs and outputs start selected.
        /// </summary>
        bool _printPDF = true;


        enum IEIndices
        {
            INDEX_MODBUS = 0,
            INDEX_EIP_ASSEMBLIES = 1,
            INDEX_EIP_EXPLICIT = 2,
            INDEX_PCCC = 3
        }


        /// <summary>
        /// checks to see what boxes are sellected to print out to PD
        /// </summary>
        private bool ShouldAllBeChecked()
        {
            // Same rule as the PrintAll getter for ordinary projects; the section setters cache
            // the result in _printall.
            if (_equipment && _functional && _wiring && _ladder && _config_summary && (!PrintNetworkEnabled || (_ethernet && PrintIEInputs && PrintIEOutputs)))
                return true;
            return false;
        }

        /// <summary>
        /// checks to see if either inputs or outputs are selected
        /// </summary>
        private bool ShouldIEBeChecked()
        {
            if (PrintIEOutputs || PrintIEInputs)
                return true;

            return false;
        }

        /// <summary>
        /// Just sees if anything had been chacked to printout
        /// </summary>
        /// <returns> True if something selected</returns>
        public bool IsPrintEnabled
        {
            get
            {
                // True when any ordinary section is checked, when network printing is offered and
                // the Ethernet section or either protocol part is selected, or when ISD printing
                // is offered and checked. The print command uses it as its can-execute test.
                if (_equipment || _functional || _wiring || _ladder || _config_summary || (PrintNetworkEnabled && (_ethernet || PrintIEInputs || PrintIEOutputs) || (PrintIsdEnabled && _isd_summary)))
                {
                    return true;
                }
                return false;
            }
        }

        #endregion

        #region Command properties

        StandardCommand<object>? _printCommand;
        public StandardCommand<object> PrintCommand
        {
            get
            {
                if (_printCommand == null)
                {
                    // Can execute only while IsPrintEnabled is true.
                    _printCommand = new StandardCommand<object>(OnPrint, o => { return IsPrintEnabled; });
                }
                return _printCommand;
            }
        }

        public void OnPrint(object parameter)
        {
            // The dialog is closed before the pages are built, and IsPrinting brackets the whole
            // job.
            Close();
            RootVM.IsPrinting = true;
            HandlePrinting();
            RootVM.IsPrinting = false;
        }

        EditModeCommand<object>? _ppCommand;
        public EditModeCommand<object> PrintPreviewCommand
        {
            get
            {
                if (_ppCommand == null)
                {
                    // Preview is never available: the can-execute test always returns false and
                    // the action does nothing.
                    _ppCommand = new EditModeCommand<object>(base.MessengerInstance, o => { }, o => { return false; });
                }
                return _ppCommand;
            }
        }

        /// <summary>
        /// Empty until HandlePrinting copies the printer's printable area into it; every size below
        /// is derived from it.
        /// </summary>
        Size _pageSize = Size.Empty;
        protected Size PageSize { get { return _pageSize; } set { _pageSize = value; } }
        /// <summary>
        /// For a 816 x 1056 page the print area is 686 x 996 after the margins, and the content
        /// area is 686 x 911 after the header and footer height.
        /// </summary>
        protected Thickness PageMargins { get { return new Thickness(_left_margin, _top_margin, _right_margin, _bottom_margin); } }
        protected Size PrintAreaSize { get { return new Size(PageSize.Width - (_left_margin + _right_margin), PageSize.Height - (_top_margin + _bottom_margin)); } }
        protected Size ContentAreaSize { get { return new Size(PrintAreaSize.Width, PrintAreaSize.Height - _head_foot_hgt); } }

        #region Handle printing of each component of a print job

        private void HandlePrinting()
        {
            // Nothing is printed if no section flag is set.
            if (!(this.PrintAll || this.PrintComponent || this.PrintFunctional || this.PrintWiring || this.PrintLadder || this.PrintNetwork || this.PrintIndustrialEthernet || this.PrintSummary || this.PrintIsd))
                return;

            RootVM.IsPrinting = true; //// show the waitcursor

            RootVM.ClearSelections();

            // The dialog object supplies the page size in both paths; it is shown only when
            // printing to a printer, while PDF output skips it and proceeds as if confirmed.
            PrintDialog pd = new PrintDialog();
            pd.PageRangeSelection = PageRangeSelection.AllPages;
            pd.UserPageRangeEnabled = false;

            bool? print = true;

            if (!PrintPDF)
            {
                print = pd.ShowDialog();
            }
            // ShowDialog returns null or false when the user cancels, which ends the job.
            if (print != null && (bool)print)
            {
                this.AllowUIToUpdate();

                // Printable area in device-independent units; every section builder reads it
                // through PageSize, so it must be set before any of them runs.
                _pageSize = new Size(pd.PrintableAreaWidth, pd.PrintableAreaHeight);

                List<FrameworkElement> pg_list = new List<FrameworkElement>();

                // AddRange enumerates each section's iterator at once, so pages are created here
                // in section order: equipment, functional, wiring, ladder, protocols,
                // configuration summary, ISD.
                if (PrintComponent)
                {
                    pg_list.AddRange(PrintEquipment());
                }
                if (PrintFunctional)
                {
                    pg_list.AddRange(PrintFunctionalDiagram());
                }
                if (PrintWiring)
                {
                    pg_list.AddRange(PrintWiringDiagram());
                }
                if (PrintLadder)
                {
                    pg_list.AddRange(PrintLadderLogic());
                }
                if (PrintIndustrialEthernet && PrintNetworkEnabled)
                {
                    pg_list.AddRange(PrintProtocols());
                }
                if (PrintSummary)
                {
                    pg_list.AddRange(PrintConfigSummary());
                }
                if (PrintIsd)
                {
                    pg_list.AddRange(PrintIsdSummary2());
                }

                // One column as wide as the page and zero padding make each block fill a whole
                // page, since each section page already carries PageMargins.
                FlowDocument document = new FlowDocument();
                document.PageWidth = _pageSize.Width;
                document.PageHeight = _pageSize.Height;
                document.PagePadding = new Thickness(0);
                document.ColumnWidth = _pageSize.Width;
                document.ColumnGap = 0;
                // The document language follows the current UI language so text in the pages is
                // formatted for it.
                XmlLanguage curCultureLanguage = XmlLanguage.GetLanguage(RootVM.CurrentLanguage.IetfLanguageTag);
                document.Language = curCultureLanguage;

                foreach (FrameworkElement fe in pg_list)
                {
                    AllowUIToUpdate2();
                    // The dispatcher is pumped before and after each page, and the page is laid
                    // out at the full page size before it is wrapped in a block.
                    fe.Measure(_pageSize);
                    fe.Arrange(new Rect(_pageSize));

                    BlockUIContainer ff = new BlockUIContainer();

                    // Every page after the first starts a new printed page; IndexOf gives the
                    // element's position because each element in the list is a separate object.
                    if (pg_list.IndexOf(fe) > 0)
                        ff.BreakPageBefore = true;

                    ff.Child = fe;
                    ff.Margin = new Thickness(0);
                    document.Blocks.Add(ff);
                    AllowUIToUpdate2();
                }

                // The same paginator feeds both the PDF and the printer path.
                DocumentPaginator paginator = ((IDocumentPaginatorSource)document).DocumentPaginator;

                    if (PrintPDF)
                    {
                        // The suggested file name is the model file's name without extension, or
                        // the project and configuration names joined by a hyphen when no model
                        // file is open.
                        string filename_stem = this.RootVM.ModelFile == null ? string.Format("{0}-{1}", _project.ProjectName, _project.ConfigurationName)
                                                                         : Path.GetFileNameWithoutExtension(this.RootVM.ModelFile.Name);
                        FileInfo fileInfo = RootVM.DialogProvider.GetSaveFile(null, filename_stem,
                                                                                   "Adobe Acrobat Files (*.pdf)|*.pdf|All files (*.*)|*.*");
                        // Cancelling the save dialog ends the job without writing anything.
                        if (fileInfo == null)
                            return;

                        //This is how to print Microsoft XPS file with PDFSharp
                        var stream = new MemoryStream();
                        // The XPS package is built in a memory stream; the document and package
                        // are closed so their parts are flushed to the stream before PdfSharp
                        // reads it back.
                        var package = System.IO.Packaging.Package.Open(stream, FileMode.Create);
                        var doc = new XpsDocument(package);

                        var xpsSW = XpsDocument.CreateXpsDocumentWriter(doc);

                        xpsSW.Write(paginator);
                        doc.Close();
                        package.Close();

                        var xpsDocument = PdfSharp.Xps.XpsModel.XpsDocument.Open(stream);
                        try
                        {
                            // Conversion writes the PDF to the chosen path; any failure is shown
                            // as an alert built from the locked-output-file message and the
                            // exception text instead of propagating.
                            PdfSharp.Xps.XpsConverter.Convert(xpsDocument, fileInfo.FullName, 0);
                        }
                        catch (Exception e)
                        {
                            AlertVM alert = new AlertVM(new FormatTextVM(new KeyTextVM(TextKey.ERR_38_PDF_Output_File_locked),
                                                                                        new StringTextVM(e.Message)));
                            base.MessengerInstance.Send(new ShowDialogMessage(alert));
                        }
                    }
                    else
                    {
                        // Sends the paginated document to the printer chosen in the dialog, with
                        // an empty job description.
                        pd.PrintDocument(paginator, "");
                    }
                // Forces a full collection after the job, runs pending finalizers, then collects
                // again so objects released by those finalizers are reclaimed too.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }


        }

        private IEnumerable<FrameworkElement> PrintIsdSummary2()
        {
            // Each non-empty ISD input list contributes the zero-based channel of its first entry,
            // taken from the auto-configured lists when AutoConfig is set.
            int[] ChannelIndecies = new int[RootVM.Model.IsdChannelCount];

            ChannelIndecies = _project.AutoConfig ? _project.ISDInputsArr2.Where(l => l.Count > 0).Select(l => l.ElementAt(0).ChannelIndex - 1).ToArray()
                                                  : _project.ISDInputsArr.Where(l => l.Count > 0).Select(l => l.ElementAt(0).ChannelIndex - 1).ToArray();
            List<IsdSummaryPrintVM> viewmodels = new List<IsdSummaryPrintVM>();

            // Channels are printed two per page. With five channels pairs is 2, giving pages (0,1)
            // and (2,3); the loop leaves i at 2, and since 2*2+1 equals 5 a last page holds
            // channel 4 with -1 as its partner. Four channels add no odd page, and none produce no
            // pages.
            int pairs = ChannelIndecies.Length / 2;

            IsdSummaryPrintVM isdSummaryPrintVM;
            int i;
            for (i = 0; i < pairs; i++)
            {
                 isdSummaryPrintVM = new IsdSummaryPrintVM(RootVM.Model, ChannelIndecies[2 * i], ChannelIndecies[2 * i + 1]);
                 viewmodels.Add(isdSummaryPrintVM);
            }
            if (2 * i + 1 == ChannelIndecies.Length)  // Print out last odd item
            {
                isdSummaryPrintVM = new IsdSummaryPrintVM(RootVM.Model, ChannelIndecies[2 * i], -1);
                viewmodels.Add(isdSummaryPrintVM);
            }

            foreach (IsdSummaryPrintVM vm in viewmodels)
            {
                PrintPageVM printPageVM = new PrintPageVM(RootVM.Model);
                // A page whose first channel is not visible is narrowed to 40% of the page width,
                // e.g. 326.4 for a 816-wide page.
                if (!vm.Channel1Visble)
                {
                    printPageVM.MaxWidth = PageSize.Width / 2.5;
                }
                printPageVM.PrintContent = vm;
                printPageVM.Margin = PageMargins;

                // The page view comes from the DataTemplate for PrintPageVM and is sized to the
                // full page before being yielded.
                UserControl elem = (UserControl)CreateFrameworkElementFromObject(printPageVM);
                AllowUIToUpdate2();

                elem.Width = PageSize.Width;
                elem.Height = PageSize.Height;
                elem.Measure(PageSize);
                elem.Arrange(new Rect(PageSize));
                yield return elem;
            }
        }

        private IEnumerable<FrameworkElement> PrintIsdSummary()
        {
            PrintPageVM printPageVM = new PrintPageVM(RootVM.Model);

            // Width depends on the input counts of the first two ISD lists. When one is empty,
            // fewer than 4 inputs take eighths of the page (3 inputs on a 816 page give 306),
            // fewer than 18 take half the width inside the margins (343), and more take half the
            // page (408); when both have inputs the full width inside the margins (686) is used.
            if (RootVM.Model.ISDInputsArr != null)
             { 
                int max_inputs = Math.Max(RootVM.Model.ISDInputsArr[0].Count, RootVM.Model.ISDInputsArr[1].Count);

                double maxWidth;
                if (RootVM.Model.ISDInputsArr[0].Count == 0 || RootVM.Model.ISDInputsArr[1].Count == 0)
                {
                    if (max_inputs < 4)
                    {
                        maxWidth = (PageSize.Width * ((double)max_inputs / 8));
                    }
                    else if (max_inputs < 18)
                    {
                        maxWidth = (PageSize.Width - PageMargins.Left - PageMargins.Right) / 2;
                    }
                    else
                    {
                        maxWidth = PageSize.Width / 2;

                    }
                }
                else
                {
                    maxWidth =  PageSize.Width - PageMargins.Left - PageMargins.Right;
                }

                printPageVM.MaxWidth = maxWidth;
            }

            IsdSummaryPrintVM isdSummaryPrintVM = new IsdSummaryPrintVM(RootVM.Model);
            printPageVM.PrintContent = isdSummaryPrintVM;
            printPageVM.Margin = PageMargins;

            UserControl elem = (UserControl)CreateFrameworkElementFromObject(printPageVM);
            AllowUIToUpdate2();

            elem.Width = PageSize.Width;
            elem.Height = PageSize.Height;
            elem.Measure(PageSize);
            elem.Arrange(new Rect(PageSize));
            yield return elem;
        }

        private IEnumerable<FrameworkElement> PrintEquipment()
        {
            PrintPageVM printPageVM = new PrintPageVM(RootVM.Model);
            // Width grows with the module count in ninths of the page: 3 modules on a 816-wide
            // page give 272, and 9 give the full width.
            double maxWidth = PageSize.Width * (RootVM.Model.Modules.Count / 9.0);
            printPageVM.MaxWidth = maxWidth;
            printPageVM.PrintContent = RootVM.Equipment;
            printPageVM.Margin = PageMargins;

            UserControl elem = (UserControl)CreateFrameworkElementFromObject(printPageVM);
            AllowUIToUpdate2();

            elem.Width = PageSize.Width;
            elem.Height = PageSize.Height;
            elem.Measure(PageSize);
            elem.Arrange(new Rect(PageSize));
            yield return elem;
        }

        #region Print Functional
        /// <summary>
        /// Works in two phases: every functional page view is laid out first, and only then are the
        /// pages scaled and rendered to bitmaps.
        /// </summary>
        private IEnumerable<FrameworkElement> PrintFunctionalDiagram()
        {
         
            if (_log.IsDebugEnabled) _log.Debug("PrintFunctionalDiagram.Start");
            // Each functional page view is laid out at its own declared width and height, not the
            // paper size; scaling to the paper happens later in SetupFunctional.
            foreach (var pageVM in this.RootVM.Functional.Pages)
            {
                var pageElement = (Control)CreateFrameworkElementFromObject(pageVM);
                var wid = pageElement.Width;
                var hgt = pageElement.Height;
                pageElement.Measure(new Size(wid, hgt));
                pageElement.Arrange(new Rect(new Size(wid, hgt)));
                pageElement.UpdateLayout();
                _functionalPages.Add(pageElement);
                AllowUIToUpdate(_log);
            }

            // Verify that each page is un-routed and all possible endcap rotations have been computed.
            //
            // Note: There is a race condition here the routes may not all be computed when the SetUpFunctional is called
            // and there is a small chance of an IndexOutOfRange exception being thrown on very complicated routes.
            // This while loop smooths out this bug.
            var layout_maps = this.RootVM.Functional.Pages.Select(pageVM => pageVM.LayoutMap).ToArray();
            // Polls every 10 ms, pumping the dispatcher each time, until every page's layout map
            // reports up to date; there is no time limit.
            while (layout_maps.Any(lm => !lm.IsUpToDate()))
            {
                if (_log.IsDebugEnabled) _log.Debug("Sleep.Start");
                Thread.Sleep(10);
                if (_log.IsDebugEnabled) _log.Debug("Sleep.End");
                AllowUIToUpdate(_log);
            }

           

            // SetupFunctional is an iterator, so its bitmaps are rendered when the caller
            // enumerates the returned sequence.
            var functionalPages = SetupFunctional(PageSize.Width, PageSize.Height);
            AllowUIToUpdate(_log);

            if (_log.IsDebugEnabled) _log.Debug("PrintFunctionalDiagram.End");
            return functionalPages;
        }

        private IEnumerable<FrameworkElement> SetupFunctional(double wid, double hgt)
        {
            // Width and height inside the margins, truncated to whole pixels: 686 x 996 for a 816
            // x 1056 page.
            int scale_wid = (int)(wid - (_left_margin + _right_margin));
            int scale_hgt = (int)(hgt - (_top_margin + _bottom_margin));

            Size sz = new Size(wid, hgt);

            foreach (var pageElement in _functionalPages)
            {
                PrintImagePageVM printContentVM = new PrintImagePageVM(this.RootVM.Model);

                //Calculate a reduction in scale if not all of the content fits within the desired bounds of the printed page.
                var wid_ratio = scale_wid / pageElement.Width;
                var hgt_ratio = (scale_hgt - _head_foot_hgt) / pageElement.Height;
                // The smaller ratio keeps the whole diagram inside the content area without
                // distortion. An 1100 x 850 page on a 686 x 911 area gives ratios 0.624 and 1.072,
                // so it is drawn at 0.624; a smaller diagram gets a ratio above 1 and is enlarged.
                var smallest_ratio = Math.Min(wid_ratio, hgt_ratio);
                // A render transform changes only drawing, not layout, so the bitmap captures the
                // scaled diagram from its top-left corner.
                pageElement.RenderTransform = new ScaleTransform(smallest_ratio, smallest_ratio);
                
                if (_log.IsDebugEnabled) _log.Debug("AllowUIToUpdate2.Begin");
                AllowUIToUpdate2();
                if (_log.IsDebugEnabled) _log.Debug("AllowUIToUpdate2.End");


                if (_log.IsDebugEnabled) _log.Debug("RenderTargetBitmap.Begin");
                // The bitmap is exactly the content area at 96 dpi, so one pixel equals one
                // device-independent unit and anything drawn beyond it is cut off. Freezing makes
                // it immutable so the page view can share it.
                RenderTargetBitmap bmpJL = new RenderTargetBitmap(scale_wid, scale_hgt - (int)_head_foot_hgt, 96.0, 96.0, PixelFormats.Pbgra32);
                bmpJL.Render(pageElement);
                bmpJL.Freeze();
                if (_log.IsDebugEnabled) _log.Debug("RenderTargetBitmap.End");


                // The frozen bitmap becomes the content of an image page view with the standard
                // margins.
                printContentVM.PrintContent = bmpJL;
                printContentVM.Margin = PageMargins;
                UserControl panelElem = (UserControl)CreateFrameworkElementFromObject(printContentVM);
                panelElem.Width = wid;
                panelElem.Height = hgt;
                panelElem.Measure(sz);
                panelElem.Arrange(new Rect(sz));

                yield return panelElem;
            }
        }
        #endregion

        #region Print Wiring (Power) Diagram

        private IEnumerable<FrameworkElement> PrintWiringDiagram()
        {
            // A view of the wiring diagram is created so its background can be switched to white
            // and back, and the current page index is saved so it can be written back.
            UserControl tmpElem = (UserControl)CreateFrameworkElementFromObject(this.RootVM.WiringDiagram);
            Brush tmpBrush = tmpElem.Background;
            tmpElem.Background = Brushes.White;
            int cur_ndx = this.RootVM.WiringDiagram.CurrentIndex;

            var pages = SetupWiring(PageSize.Width, PageSize.Height);

            this.RootVM.WiringDiagram.CurrentIndex = cur_ndx;
            tmpElem.Background = tmpBrush;
            return pages;
        }

        #region Setup Wiring Printing
        private IEnumerable<FrameworkElement> SetupWiring(double wid, double hgt)
        {
            Size sz = new Size(wid, hgt);

            for (int ndx = 0; ndx < this.RootVM.WiringDiagram.Pages.Count; ndx++)
            {
                // Changing CurrentIndex selects which page CurrentPage returns, so each iteration
                // yields one diagram page.
                this.RootVM.WiringDiagram.CurrentIndex = ndx;

                PrintPageVM tmpVm = new PrintPageVM(this.RootVM.Model);
                WiringDiagramPageVM curPage = this.RootVM.WiringDiagram.CurrentPage;
                tmpVm.PrintContent = curPage;

                tmpVm.Margin = PageMargins;

                UserControl panelElem = (UserControl)CreateFrameworkElementFromObject(tmpVm);
                AllowUIToUpdate2();

                panelElem.Width = wid;
                panelElem.Height = hgt;
                panelElem.Measure(sz);
                panelElem.Arrange(new Rect(sz));
                yield return panelElem;
            }
        }
        #endregion
        #endregion

        #region Print Ladder Logic

        private IEnumerable<FrameworkElement> PrintLadderLogic()
        {
            // Measured with unlimited space so the whole ladder view takes its natural size before
            // its part named LLMaster is looked up.
            UserControl tmpElem = (UserControl)CreateFrameworkElementFromObject(this.RootVM.LL);
            tmpElem.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            tmpElem.Arrange(new Rect(tmpElem.DesiredSize));

            AllowUIToUpdate();

            FrameworkElement llElem = (FrameworkElement)tmpElem.FindName("LLMaster");
            
            int wid = (int)PageSize.Width;
            // The ladder grid is measured at the page width with unlimited height, so its desired
            // height is the full ladder height that is later split across pages.
            Size sz = new Size(wid, double.PositiveInfinity);
            double hgt = _pageSize.Height;
            double prev_llwid = this.RootVM.LL.PrintWidth;
   
            print_scale = 1.0;

            llElem.Measure(sz);
            llElem.Arrange(new Rect(llElem.DesiredSize));

            AllowUIToUpdate();

            sz = new Size(PageSize.Width, llElem.DesiredSize.Height);
            int newhgt = (int)sz.Height;
            int newwid = (int)PageSize.Width;
            int newpghgt = (int)hgt;

            current_ladder_grid_hgt = newhgt;


            IEnumerable<FrameworkElement> pages = SetupLadder(llElem, newwid, newhgt, newpghgt);
            this.RootVM.LL.PrintWidth = prev_llwid;
            return pages;
        }

        /// <summary>
        /// Scales the ladder grid to the content width, renders it once, splits the bitmap at row
        /// breaks and wraps each slice in an image page carrying rail positions.
        /// </summary>
        private IEnumerable<FrameworkElement> SetupLadder(FrameworkElement grid, int wid, int hgt, int pagehgt)
        {

            // Width and height inside the margins, e.g. 686 and 996 for a 816 x 1056 page.
            int scale_wid = (int)(wid - (_left_margin + _right_margin));
            int scale_hgt = (int)(pagehgt - (_top_margin + _bottom_margin));

            Size pgsz = new Size(wid, pagehgt);

            AllowUIToUpdate2();

            print_scale = 1.0;

            // Only grids wider than the content width are shrunk; a 1000-wide grid with 686
            // available gets print_scale 0.686. A layout transform makes the scaled size take part
            // in layout, and the dispatcher is pumped so the new layout is applied before
            // rendering.
            if (grid.ActualWidth > scale_wid)
            {
                print_scale = scale_wid / grid.ActualWidth;
                grid.LayoutTransform = new ScaleTransform(print_scale, print_scale);
                grid.InvalidateVisual();

                AllowUIToUpdate2();
            }

            // The ladder print width is set to the content width, and the render width below is
            // clamped to it.
            RootVM.LL.PrintWidth = scale_wid;

            // Usable height of each ladder slice after the header and footer, e.g. 996 - 85 = 911.
            int page_hgt = scale_hgt - (int)_head_foot_hgt;

            // Get escher wiring width to avoid banding
            int render_width = (int)grid.ActualWidth;
            if (render_width > (int)RootVM.LL.PrintWidth)
                render_width = (int)RootVM.LL.PrintWidth;

            // The whole grid is rendered once into one tall bitmap at 96 dpi and frozen so every
            // cropped page can share it.
            RenderTargetBitmap rtb = new RenderTargetBitmap(render_width, (int)grid.ActualHeight, 96.0, 96.0, PixelFormats.Pbgra32);
            rtb.Render((Visual)grid);
            rtb.Freeze();


            List<double> y2vals = new List<double>();
            // y2vals is filled in step with the cropped slices, one value per page.
            List<CroppedBitmap> cbmps = SplitLadderBitmap(grid, rtb, page_hgt, ref y2vals);

            for (int ctr = 0; ctr < cbmps.Count; ctr++)
            {
                PrintImagePageVM printContentVM = new PrintImagePageVM(this.RootVM.Model);
                printContentVM.PrintContent = cbmps[ctr];
                printContentVM.Margin = PageMargins;
                // Rail positions scale with the grid: X0V is the slice width less 70 scaled units
                // (48.02 at scale 0.686) and X24V is 20 scaled units (13.72).
                printContentVM.RailWidth = cbmps[ctr].Width;
                // Y2 is the unused height below the slice: the page height passed in minus the
                // slice height.
                printContentVM.Y2 = y2vals[ctr];
                printContentVM.X0V = cbmps[ctr].Width - 70.0 * print_scale;
                printContentVM.X24V = 20.0 * print_scale;

                UserControl panelElem = (UserControl)CreateFrameworkElementFromObject(printContentVM);
                panelElem.Width = wid;
                panelElem.Height = pagehgt;
                panelElem.Measure(pgsz);
                panelElem.Arrange(new Rect(pgsz));

                yield return panelElem;
            }
            yield break;
        }


        /// <summary>
        /// Returns the page slices of the ladder bitmap and fills y2s with each page's leftover
        /// height.
        /// </summary>
        private List<CroppedBitmap> SplitLadderBitmap(FrameworkElement grid, RenderTargetBitmap rtb, int pagehgt, ref List<double> y2s)
        {
            List<CroppedBitmap> breakList = new List<CroppedBitmap>();
            List<double> breaks = new List<double>();

            // Voltage label Height
            int offset = (int)FindChild<TextBlock>(grid, "VoltageLabel").ActualHeight;
            // The label height is added only to the first row's height; the crop width is clamped
            // to the ladder print width in the same way as the rendered bitmap.
            int render_width = (int)grid.ActualWidth;
            if (render_width > (int)RootVM.LL.PrintWidth)
                render_width = (int)RootVM.LL.PrintWidth;

            // cols starts at the configured column count and is narrowed by the first row.
            int cols = Constants.LADDER_LOGIC_COLUMNS;
            CroppedBitmap bmp;

            List<int> rowHgts = RootVM.LL.RowHeights;

            var cells = RootVM.Model.LadderLogicPage.Cells;
            int tmpPixels = 0;
            int rows = cells.GetLength(0);
            double tmp = 0.0;

            // Builds breaks, the pixel offsets where a page may end. Row 0 stops at its first
            // empty cell: that column becomes the column count for later rows, row 0's height plus
            // 15 and the label height is added, and a break is recorded below it. In later rows
            // only the last counted column matters: an occupied cell there records a break at the
            // row's top before adding its height, and an empty one adds the height with no break.
            for (int rowCtr = 0; rowCtr < rows; rowCtr++)
            {
                for (int colCtr = 0; colCtr < cols; colCtr++)
                {
                    // If row 0 has no empty cell, its height is never added and no break is
                    // recorded for it; if its first empty cell is column 0, later rows have no
                    // columns to scan.
                    if (cells[rowCtr, colCtr] == null)
                    {
                        if (rowCtr == 0)
                        {
                            cols = colCtr;
                            // Each scaled height is truncated to whole pixels and the dropped
                            // fraction is carried in tmp; once it reaches 1, one pixel is added.
                            // With height 40 and scale 0.686, (40 + 15) * 0.686 = 37.73 adds 37
                            // and carries 0.73; the next such row adds 37 plus 1 and carries 0.46.
                            tmpPixels += (int)((rowHgts[rowCtr] + 15 + offset) * print_scale);
                            tmp += ((rowHgts[rowCtr] + 15 + offset) * print_scale) - ((int)((rowHgts[rowCtr] + 15 + offset) * print_scale));
                            if (tmp >= 1.0)
                            {
                                tmpPixels += 1;
                                tmp -= 1.0;
                            }
                            breaks.Add(tmpPixels);
                        }
                        else if (colCtr < (cols - 1))
                            continue;
                        else if (colCtr == (cols - 1))
                        {
                            tmpPixels += (int)((rowHgts[rowCtr] + 15) * print_scale);
                            tmp += ((rowHgts[rowCtr] + 15) * print_scale) - ((int)((rowHgts[rowCtr] + 15) * print_scale));
                            if (tmp >= 1.0)
                            {
                                tmpPixels += 1;
                                tmp -= 1.0;
                            }
                        }
                    }
                    else
                    {
                        if (colCtr == (cols - 1) && rowCtr != 0)
                        {
                            breaks.Add(tmpPixels);
                            tmpPixels += (int)((rowHgts[rowCtr] + 15) * print_scale);
                            tmp += ((rowHgts[rowCtr] + 15) * print_scale) - ((int)((rowHgts[rowCtr] + 15) * print_scale));
                            if (tmp >= 1.0)
                            {
                                tmpPixels += 1;
                                tmp -= 1.0;
                            }
                        }
                    }
                }
            }

            // The grid's full height is the final break, so the last slice can end at the bottom.
            breaks.Add(grid.DesiredSize.Height);

            // Slice heights come from PageHeights; each crop starts at the sum of the earlier
            // heights, so slices run contiguously from the top.
            var heights = PageHeights(breaks, grid.DesiredSize.Height, pagehgt).ToArray();
            for (int ctr = 0; ctr < heights.Length; ctr++)
            {
                bmp = new CroppedBitmap(rtb, new Int32Rect(0, (int)(Enumerable.Sum(heights.Take(ctr))), render_width, (int)heights[ctr]));

                breakList.Add(bmp);
                // The leftover page height below each slice is stored for that page's Y2.
                y2s.Add(pagehgt - heights[ctr]);
            }

            return breakList;
        }

        /// <returns>Heights (y-dimension) of suggestedBreaks, where each height corresponds to the height
        /// of the page, under the assumption that each page is broken at 
        /// respective suggestedBreaks.
        /// 
        /// Also returns break widths for the last remaining portion of the image (the last page).
        /// </returns>
        private static IEnumerable<double> PageHeights(
            List<double> suggestedBreaks, double totalHeight, double pageHeight)
        {
            // Only breaks inside both the remaining image and one page are usable; the furthest
            // down ends this page, and with none the page is cut at the page height or the image's
            // end. Breaks 300, 700, 1000 and 1500 with total 1500 and page 911 give 700 first;
            // shifting leaves 300 and 800 over a total of 800, so the second height is 800 and
            // recursion stops.
            List<double> v = suggestedBreaks.Where(d => (d > 0.0) && (d <= totalHeight) && (d <= pageHeight)).ToList();
            double nextBreak;
            if (v.Count == 0)
                nextBreak = Math.Min(totalHeight, pageHeight);
            else
                nextBreak = v.Max();

            yield return nextBreak;

            // Breaks are shifted so the remaining image starts at zero, and recursion continues
            // until a height reaches the rest of the image, so the heights sum to the total
            // height.
            if (nextBreak < totalHeight)
            {
                // Recur, starting where nextBreak left off
                var newHeights =
                    suggestedBreaks
                    .Select(d => d - nextBreak)    // "Shift" the coordinates of the next part of the image
                    .Where(d => d > 0.0)           // Only consider breaks in remaining part of the image
                    .ToList();
                foreach (double b in PageHeights(newHeights, totalHeight - nextBreak, pageHeight))
                {
                    yield return b;
                }
            }
            else
            {
                yield break;
            }
        }

        #endregion

        #region PrintProtocols
        private IEnumerable<FrameworkElement> PrintProtocols()
        {
            // The protocol shown by RootVM.IE is switched to the one chosen here and restored in
            // the finally block; because this is an iterator, the restore happens when enumeration
            // ends or the enumerator is disposed.
            var originalProtocol = RootVM.IE.SelectedProtocolModel;
            try
            {
                RootVM.IE.SelectedProtocolModel = SelectedIEProtocol;

                List<object> print_contents = new List<object>();

                // Outputs print the protocol view model itself; inputs print the Profinet inputs
                // view when Profinet is chosen and the general inputs view otherwise.
                if (PrintIEOutputs)
                {
                    print_contents.Add(SelectedIEProtocol);
                }
                if (PrintIEInputs)
                {
                    if (SelectedIEProtocol == RootVM.IE.Profinet)
                    {
                        print_contents.Add(RootVM.IE.ProfinetInputsVM);
                    }
                    else
                    {
                        print_contents.Add(RootVM.IE.InputsVM);
                    }
                }

                List<CroppedBitmap> cropped_bmps = new List<CroppedBitmap>();

                foreach (var print_content in print_contents)
                {
                    // Each view is laid out at its natural size; if its template has a part named
                    // printContent only that part is rendered, otherwise the whole view.
                    UserControl templ = (UserControl)CreateFrameworkElementFromObject(print_content);
                    templ.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    templ.Arrange(new Rect(templ.DesiredSize));

                    AllowUIToUpdate2();
                    AllowUIToUpdate();

                    var printableContent = (FrameworkElement)templ.FindName("printContent");
                    if (printableContent == null)
                        printableContent = templ;

                    printableContent.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    printableContent.Arrange(new Rect(printableContent.DesiredSize));

                    // The dispatcher is pumped repeatedly so the second layout pass has settled
                    // before rendering.
                    AllowUIToUpdate2();
                    AllowUIToUpdate();

                    AllowUIToUpdate2();
                    AllowUIToUpdate();

                    // Rendered at the part's actual size at 96 dpi, so bitmap pixels and layout
                    // units match.
                    RenderTargetBitmap rtb = new RenderTargetBitmap((int)printableContent.ActualWidth, (int)printableContent.ActualHeight, 96.0, 96.0, PixelFormats.Pbgra32);
                    rtb.Render(printableContent);
                    rtb.Freeze();

                    // Break locations come from the PagingProperties helper for this element;
                    // SplitBitmap cuts the bitmap at them so no slice is taller than the content
                    // area, e.g. 911 on a 1056-high page.
                    var breaks = GetVerticalPageBreakLocations(printableContent).ToArray();
                    List<CroppedBitmap> subBmps = SplitBitmap(rtb, breaks.Select(new Func<double, int>(d => (int)d)), ContentAreaSize);
                    cropped_bmps.AddRange(subBmps);
                }

                // Slices from all printed views become one page each, in order, outputs before
                // inputs.
                for (int ctr = 0; ctr < cropped_bmps.Count; ctr++)
                {

                    PrintImagePageVM printContentVM = new PrintImagePageVM(this.RootVM.Model);
                    printContentVM.PrintContent = cropped_bmps[ctr];
                    printContentVM.Margin = PageMargins;
                    UserControl panelElem = (UserControl)CreateFrameworkElementFromObject(printContentVM);
                    panelElem.Width = PageSize.Width;
                    panelElem.Height = PageSize.Height;
                    panelElem.Measure(PageSize);
                    panelElem.Arrange(new Rect(panelElem.DesiredSize));

                    yield return panelElem;
                }
            }
            finally
            {
                RootVM.IE.SelectedProtocolModel = originalProtocol;
            }
        }


        #endregion

        #region Print Configuration Summary
        private IEnumerable<FrameworkElement> PrintConfigSummary()
        {
            UserControl tmpElem = (UserControl)CreateFrameworkElementFromObject(this.RootVM.ConfigSummary);
            // The summary view is measured at the print area width with unlimited height so its
            // grid named CSGrid gets its full height.
            tmpElem.Measure(new Size(PrintAreaSize.Width, double.PositiveInfinity));
            tmpElem.Arrange(new Rect(tmpElem.DesiredSize));

            AllowUIToUpdate();

            FrameworkElement csElem = tmpElem.FindName("CSGrid") as FrameworkElement;
            csElem.Measure(new Size(PrintAreaSize.Width, double.PositiveInfinity));
            csElem.Arrange(new Rect(csElem.DesiredSize));

            AllowUIToUpdate();

            Size newSz = new Size(PageSize.Width, csElem.DesiredSize.Height);
            int newhgt = (int)newSz.Height;
            int newwid = (int)PageSize.Width;
            current_config_grid_hgt = newhgt;

            // SetupConfig is an iterator, so the grid is scaled, rendered and split when the
            // returned sequence is enumerated.
            return SetupConfig(csElem, newwid, newhgt, (int)_pageSize.Height);
        }

        private IEnumerable<FrameworkElement> SetupConfig(FrameworkElement grid, int wid, int hgt, int pagehgt)
        {
            int scale_wid = (int)(wid - (_left_margin + _right_margin));
            
            Size pgsz = new Size(wid, pagehgt);

            AllowUIToUpdate2();

            print_scale = 1.0;

            // Same shrink rule as SetupLadder: a grid wider than the content width gets the
            // uniform scale of available width over grid width.
            if (grid.ActualWidth > scale_wid)
            {
                print_scale = scale_wid / grid.ActualWidth;
                grid.LayoutTransform = new ScaleTransform(print_scale, print_scale);
                grid.InvalidateVisual();

                AllowUIToUpdate2();
            }

            // The bitmap is sized to the scaled grid, e.g. a 1000 x 2000 grid at 0.686 gives 686 x
            // 1372 pixels.
            hgt = (int)(grid.ActualHeight * print_scale);

            RenderTargetBitmap rendTargBmp = new RenderTargetBitmap((int)(grid.ActualWidth * print_scale), hgt, 96.0, 96.0, PixelFormats.Pbgra32);
            rendTargBmp.Render(grid);
            rendTargBmp.Freeze();


            var breaks = GetVerticalPageBreakLocations(grid).ToArray();
           
            List<CroppedBitmap> cbmps = SplitBitmap(rendTargBmp, breaks.Select(new Func<double, int>(d => (int)d)), ContentAreaSize);

            for (int ctr = 0; ctr < cbmps.Count; ctr++)
            {
                PrintImagePageVM printContentVM = new PrintImagePageVM(this.RootVM.Model);
                printContentVM.PrintContent = cbmps[ctr];
                printContentVM.Margin = PageMargins;
                UserControl panelElem = (UserControl)CreateFrameworkElementFromObject(printContentVM);
                panelElem.Width = wid;
                panelElem.Height = pagehgt;
                panelElem.Measure(pgsz);
                panelElem.Arrange(new Rect(pgsz));

                yield return panelElem;
            }
        }
        private List<CroppedBitmap> SplitBitmap(RenderTargetBitmap rtb, IEnumerable<int> breaks, Size maxPrintSize)
        {
            var bmpList = new List<CroppedBitmap>();

            int top = 0;

            // Cuts from the top down: each slice ends at the furthest break within
            // maxPrintSize.Height below top, or at that limit or the bitmap's end when none fits.
            // With height 2000, limit 911 and breaks 500, 900 and 1400, slices cover rows 0-899,
            // 901-1399 and 1401-1999.
            while (top < rtb.PixelHeight)
            {
                int maxBottom = Math.Min(top + (int)maxPrintSize.Height, rtb.PixelHeight);

                List<int> possibleBottoms = breaks.Where(b => (b > top && b <= maxBottom)).ToList();
                int bottom;
                if (possibleBottoms.Count > 0)
                    bottom = possibleBottoms.Max();
                else
                    bottom = maxBottom;

                // Each slice spans the full bitmap width; Width is in 96-dpi units, which equal
                // pixels for these bitmaps.
                Int32Rect cropRect = new Int32Rect(0, top, (int)rtb.Width, bottom - top);

                var bmp = new CroppedBitmap(rtb, cropRect);

                bmpList.Add(bmp);

                top = bottom + 1; // The "+ 1" makes consecutive breaks have 1 pixel of content between them
            }
            return bmpList;
        }

        #endregion
        #endregion

        #region Cancel button

        StandardCommand? _cancelCommand;
        public StandardCommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    // Cancelling only closes the dialog.
                    _cancelCommand = new StandardCommand(() => Close());
                }
                return _cancelCommand;
            }
        }
        /// <summary>
        /// The base dialog's cancel-and-close action uses the same command.
        /// </summary>
        public override ICommand CancelCloseCommand { get { return CancelCommand; } }

        #endregion

        #region Print Current button

        StandardCommand? _printCurrentCommand;
        public StandardCommand PrintCurrentCommand
        {
            get
            {
                if (_printCurrentCommand == null)
                {
                    _printCurrentCommand = new StandardCommand(OnPrintCurrent);
                }
                return _printCurrentCommand;
            }
        }

        public void OnPrintCurrent()
        {
            // Only closes the dialog; no pages are built here.
            Close();
        }

        #endregion
        #endregion
        #endregion

        /// <summary>
        /// Renders sp at sz and tiles the result into page-high images arranged in a grid, updating
        /// sz to the grid's size.
        /// </summary>
        protected Grid CreateGridLayout(ref Size sz, StackPanel sp, double page_hgt)
        {

            Grid grid = new Grid();
            // Page count rounds up: a 2500-high image with 911-high pages gives 2 full pages plus
            // a remainder, so 3.
            int pageCount = (int)(sz.Height / page_hgt);
            if (sz.Height % page_hgt > 0)
                pageCount++;

            // Pages go into a near-square grid from the integer square root; up to sqrt pages
            // beyond the square add a row, more add a column. Five pages give sqrt 2 and one
            // extra, so 3 rows by 2 columns.
            int sqrt = (int)Math.Sqrt(pageCount);

            int colCount = sqrt;
            int rowCount = sqrt;

            if (pageCount - (sqrt * sqrt) > 0)
            {
                if (pageCount - (sqrt * sqrt) > sqrt)
                    colCount++;
                else
                    rowCount++;
            }

            for (int ctr = 0; ctr < colCount; ctr++)
            {
                ColumnDefinition col = new ColumnDefinition();
                grid.ColumnDefinitions.Add(col);
            }
            for (int ctr = 0; ctr < rowCount; ctr++)
            {
                RowDefinition row = new RowDefinition();
                grid.RowDefinitions.Add(row);
            }
            // The panel is rendered at sz and tiled left to right, row by row, in page-high
            // slices; the last slice is cropped to the height that remains while its image keeps
            // the full tile height.
            RenderTargetBitmap rtb = new RenderTargetBitmap((int)sz.Width, (int)sz.Height, 96.0, 96.0, PixelFormats.Pbgra32);
            rtb.Render(sp);
            rtb.Freeze();

            int top = 0;
            int wid = (int)sz.Width;
            int hgt = (int)page_hgt;
            bool done = false;

            for (int row = 0; row < rowCount && !done; row++)
            {
                for (int col = 0; col < colCount; col++)
                {
                    CroppedBitmap bmp = new CroppedBitmap(rtb, new Int32Rect(0, top, wid, Math.Min(hgt, rtb.PixelHeight - top)));
                    Image img = new Image();
                    img.Width = wid;
                    img.Height = hgt;
                    img.Source = bmp;
                    img.UpdateLayout();

                    SetRow(img, row);
                    SetColumn(img, col);
                    grid.Children.Add(img);

                    // Tiling stops at the last tile that reaches the bottom of the image. The
                    // flag also ends the outer loop, so later rows are not visited.
                    if (top + hgt >= rtb.PixelHeight)
                    {
                        done = true;
                        break;
                    }
                    top += hgt;
                }
            }
            // The grid is laid out at columns times width by rows times tile height, and sz is set
            // to that size through ref for the caller.
            grid.Measure(new Size(wid * colCount, hgt * rowCount));
            grid.Arrange(new Rect(new Size(wid * colCount, hgt * rowCount)));

            sz.Width = wid * colCount;
            sz.Height = hgt * rowCount;
            return grid;
        }

        public FrameworkElement CreateFrameworkElementFromObject(object sourceObject)
        {
            // Looks up the implicit DataTemplate keyed by the object's exact runtime type in the
            // application resources; LoadContent builds a fresh element tree on each call. The
            // element gets the current UI language and the object as its DataContext, and null is
            // returned when no template matches.
            DataTemplate template = Application.Current.Resources[new DataTemplateKey(sourceObject.GetType())] as DataTemplate;
            if (template != null)
            {
                FrameworkElement element = template.LoadContent() as FrameworkElement;
                element.Language = XmlLanguage.GetLanguage(RootVM.CurrentLanguage.IetfLanguageTag);
                element.DataContext = sourceObject;
                return element;
            }
            return null;
        }

        public static T FindChild<T>(DependencyObject parent, string childName) where T : DependencyObject
        {
            // Depth-first search of the visual tree below parent. A child of another type is
            // searched recursively; a child of type T is returned if childName is empty or equals
            // its Name, and is otherwise skipped without searching its descendants. Returns null
            // when parent is null or nothing matches.
            if (parent == null) return default(T);

            T foundChild = default(T);
            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; ++i)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (!(child is T))
                {
                    foundChild = FindChild<T>(child, childName);
                    if (foundChild != null)
                        break;
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    var frameworkElement = child as FrameworkElement;
                    if (frameworkElement == null || frameworkElement.Name != childName)
                        continue;

                    foundChild = (T)child;
                    break;
                }
                else
                {
                    foundChild = (T)child;
                    break;
                }
            }
            return foundChild;
        }

    }
}
