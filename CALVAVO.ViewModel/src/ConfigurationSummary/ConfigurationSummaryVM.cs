/*
 * Builds the view model behind a project configuration summary by wrapping the project's modules,
 * virtual inputs, status outputs, used safety outputs, function blocks, response time sets,
 * tracking groups and network settings in collections of item view models made from the model
 * collections. The constructor makes weak subscriptions to the project and several of its
 * collections, so header fields and Has* flags raise change notifications when the model changes.
 * It then calls those handlers once directly, which sets their first values. The
 * isConfirmationDialog flag is passed to many item view models and hides Ethernet details. Reading
 * HasExternalTerminalBlocks rebuilds the external terminal block list as a side effect.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using CALVAVO.Common.Collections;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.InputTracking;
using CALVAVO.Model.Terminals;
using CALVAVO.Language;
using CALVAVO.ViewModel.Info;
using CALVAVO.ViewModel.Text;
using Input = CALVAVO.Model.Element.Input;
using Block = CALVAVO.Model.Element.Block;

namespace CALVAVO.ViewModel.ConfigurationSummary
{
    public class ConfigurationSummaryVM : ViewModelBase
    {
        public ConfigurationSummaryVM(Project project, bool isConfirmationDialog = false)
        {
            _project = project;
            _isConfirmationDialog = isConfirmationDialog;

            _module_items = new ModuleSummaryItemVM(project);

            // Ten ModuleInputsVM are created for indexes 0 to 9, whatever the project's module
            // count. Each gets the whole module collection and its own index.
            for (int i = 0; i < 10; ++i)
            {
                _moduleInputs.Add(new ModuleInputsVM(_project.Modules, i, isConfirmationDialog));
            }

            // CreateTransform maps each source element through the given factory, so each virtual
            // non-safety input gets one InputItemVM.
            _virtual_input_items = _project.VirtualNonSafetyInputs.CreateTransform(vi => new InputItemVM(vi, isConfirmationDialog));
            _configurationInfo = new ConfigurationInfoVM(RootVM);

            _stat_items = _project.StatusOutputs.CreateTransform<StatusOutput, SummaryItemVM>(
                i => new SummaryItemVM(i, _isConfirmationDialog),
                (p, e) => e
            );
            // The flag is set once from the current count and then reset on each bulk change of
            // the transformed collection, so Set raises a notification only when emptiness flips.
            HasStatusOutputs = _stat_items.Count > 0;
            _stat_items.CollectionChangedBulk += (s, e) => HasStatusOutputs = _stat_items.Count > 0;

            // Only safety outputs whose IsUsed is true when filtered are included, so an unused
            // output never gets a summary row.
            var used_safety_outputs = _project.SafetyOutputs.CreateFilteredCopy(em=>em.IsUsed);
            _out_items =  used_safety_outputs.CreateTransform<SafetyOutput, SummaryItemVM>(
                i => new SummaryItemVM(i, _isConfirmationDialog),
                (p, e) => e
            );           
            HasSafetyOutputs = _out_items.Count > 0;
            _out_items.CollectionChangedBulk += (s, e) => HasSafetyOutputs = _out_items.Count > 0;
            
            // The block summary collection is a union over a single source, the transformed
            // function block collection.
            _blk_items = new UnionBulkObservableCollection<BlockSummaryItemVM>(_project.FunctionBlocks.CreateTransform<Block, BlockSummaryItemVM>(
                i => new BlockSummaryItemVM(i, isConfirmationDialog),
                (p,e) => e
            ));

            _order_item = new OrderSummaryItemVM(_project.FunctionBlocksOrder);

            // The subscription is weak, so the project's module collection does not keep this view
            // model alive. The direct call that follows ignores its null arguments and sets the
            // starting value of ProjectHasExpandableModules.
            _project.Modules.CollectionChangedBulkWeakSubscribe(this, (t, s, e) => t.Modules_CollectionChangedBulk(s, e));
            Modules_CollectionChangedBulk(null, null);

            _time_items = _project.SafetyOutputResponseTimeSets.CreateTransform<ResponseTimeSet, ResponseTimeSetVM>(
            i => new ResponseTimeSetVM(this, i),
            (p, e) => e
            );
            // These three properties are computed on each read from _time_items, so they must be
            // re-announced whenever the set collection changes, or bound views keep stale values.
            _time_items.CollectionChangedBulk += (s,e) => 
                    {
                        RaisePropertyChanged(() => HasResponseTimes);
                        RaisePropertyChanged(() => ResponseTimeWarningTuples);
                        RaisePropertyChanged(() => ShowResponseTimeDifferenceWarning);
                    };

            // Holds exactly one NetworkSummaryItemVM for the whole project.
            var network_settings = new BulkObservableCollection<NetworkSummaryItemVM>()
                {
                    new NetworkSummaryItemVM(_project)
                };
            _network_settings = new BulkObservableCollection<NetworkSummaryItemVM>(network_settings);

            _track_group_items = _project.InputTrackingGroups.CreateTransform<Group, TrackingSummaryItemVM>(
                i => new TrackingSummaryItemVM(i, _project),
                (p, e) => e
            );
            _track_group_items_virtual = _project.InputTrackingGroupsVirtuals.CreateTransform<Group, TrackingSummaryItemVM>(
                i => new TrackingSummaryItemVM(i, _project),
                (p, e) => e
            );

            // Author, project name, file and notes are filled in by project_PropertyChanged; the
            // direct call afterwards sets their initial values.
            _project.PropertyChangedWeakSubscribe(this, (t, s, e) => t.project_PropertyChanged(s, e));
            project_PropertyChanged(null, null);

            _project.FunctionBlocks.CollectionChangedBulkWeakSubscribe(this, (t, s, e) => t.Blocks_PropertyChanged(s, e));
            // Subscribes to the entries of tracking groups 0, 1 and 2 by index, so the project
            // must have at least three input tracking groups or this throws.
            _project.InputTrackingGroups[0].Entries.CollectionChangedBulkWeakSubscribe(this, (t, s, e) => t.TrackingGroups_PropertyChanged(s, e));
            _project.InputTrackingGroups[1].Entries.CollectionChangedBulkWeakSubscribe(this, (t, s, e) => t.TrackingGroups_PropertyChanged(s, e));
            _project.InputTrackingGroups[2].Entries.CollectionChangedBulkWeakSubscribe(this, (t, s, e) => t.TrackingGroups_PropertyChanged(s, e));
        }

        private readonly Project _project;
        private readonly ModuleSummaryItemVM _module_items;
        private readonly IBulkObservableCollection<InputItemVM> _virtual_input_items;
        private readonly TransformedBulkObservableCollection<StatusOutput, SummaryItemVM> _stat_items;
        private readonly TransformedBulkObservableCollection<SafetyOutput, SummaryItemVM> _out_items;
        private IBulkObservableCollection<BlockSummaryItemVM> _blk_items;
        private readonly OrderSummaryItemVM _order_item;
        private readonly IBulkObservableCollection<TrackingSummaryItemVM> _track_group_items;
        private readonly IBulkObservableCollection<TrackingSummaryItemVM> _track_group_items_virtual;
        private readonly IBulkObservableCollection<ResponseTimeSetVM> _time_items;
        private IBulkObservableCollection<NetworkSummaryItemVM> _network_settings;
        private readonly bool _isConfirmationDialog;
        private readonly List<ModuleInputsVM> _moduleInputs = new List<ModuleInputsVM>();
        private readonly ObservableCollection<ExternalTerminalBlockVM> _etbs = new ObservableCollection<ExternalTerminalBlockVM>();

        /// <summary>
        /// Both arguments are unused, which lets the constructor call this with nulls.
        /// </summary>
        private void Modules_CollectionChangedBulk(object sender, NotifyCollectionChangedEventArgs e)
        {
            // True only when there is more than one module. For example, a project with a single
            // module gives false.
            ProjectHasExpandableModules = _project.Modules.Count > 1;
        }

        private bool _projectHasExpandableModules;
        public bool ProjectHasExpandableModules
        {
            get { return _projectHasExpandableModules; }
            private set { Set(() => ProjectHasExpandableModules, ref _projectHasExpandableModules, value); }
        }


        public IEnumerable<ModuleInputsVM> ModuleInputs { get { return _moduleInputs.AsEnumerable(); } }

        public bool IsConfirmationDialog { get { return _isConfirmationDialog; } }
        
        private ConfigurationInfoVM _configurationInfo;

        private bool _hasStatusOutputs;

        private bool _hasExternalTerminalBlocks;
        private bool _hasSafetyOutputs;

        /// <summary>
        /// Starts at positive infinity, so the width is not limited until a print width is
        /// assigned.
        /// </summary>
        private double _printWidth = double.PositiveInfinity;

        public double PrintWidth
        {
            get { return _printWidth;}
            set { Set(() => PrintWidth, ref _printWidth, value); }
        }

        /// <summary>
        /// Every value is reread from the project whatever property changed, and the arguments are
        /// never used, so the constructor can call this with nulls.
        /// </summary>
        private void project_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Author = _project.ProjectProperties.Author.Value;
            ProjectName = _project.ProjectProperties.ProjectName.Value;

            // Uses the model file's name when one exists. Otherwise it uses the Mds565Novodisk
            // text, translated into the current language.
            File = RootVM.Find(MessengerInstance).ModelFile != null ? RootVM.Find(MessengerInstance).ModelFile.Name : new KeyTextVM(TextKey.Mds565Novodisk).Translate(this.RootVM.CurrentLanguage);
            // The Notes getter rebuilds its value from _project.Note on each read. A new
            // StringTextVM instance is stored on every call, so Set always raises the
            // notification.
            Notes = new StringTextVM(_project.Note);

            // These properties are computed on read, so they are re-announced on every project
            // property change.
            RaisePropertyChanged("HasResponseTimes");
            RaisePropertyChanged("IsEthernetEnabled");
            RaisePropertyChanged("TimeItemHeader");
            RaisePropertyChanged("HasExternalTerminalBlocks");
        }

        private void Blocks_PropertyChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged("HasFunctionBlocks");
        }

        private void TrackingGroups_PropertyChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged("HasInputTrackingGroups");
        }

        public IBulkObservableCollection<InputItemVM> VirtualInputItems { get { return _virtual_input_items; } }

        public IBulkObservableCollection<SummaryItemVM> StatusOutputItems { get { return _stat_items; } }

        public ModuleSummaryItemVM ModuleItems { get { return _module_items; } }

        public ConfigurationInfoVM ConfigurationInfo { get { return _configurationInfo; } }

        public IBulkObservableCollection<SummaryItemVM> OutputItems { get { return _out_items; } }

        public IBulkObservableCollection<BlockSummaryItemVM> BlockItems { get { return _blk_items; } }

        public TextVM TimeItemHeader
        {
            get
            {
                // ScanTimeMsec becomes a TimeSpan in milliseconds. For example, 20 gives 20 ms,
                // which is formatted into the Mds738MaximumResponseTime text.
                TextVM maxScanTime =  new TimeSpanTextVM(new TimeSpan(0,0,0,0, _project.ScanTimeMsec), false);
                return new FormatTextVM(new KeyTextVM(TextKey.Mds738MaximumResponseTime), maxScanTime);
            }
        }
        public IBulkObservableCollection<ResponseTimeSetVM> TimeItems { get { return _time_items; } }

        public OrderSummaryItemVM OrderItems { get { return _order_item; } }

        public ObservableCollection<ExternalTerminalBlockVM> ExternalTerminalBlocks { get { return _etbs; } }

        public IBulkObservableCollection<TrackingSummaryItemVM> TrackingGroupItems { get { return _track_group_items; } }

        public IBulkObservableCollection<TrackingSummaryItemVM> TrackingGroupItemsVirtual { get { return _track_group_items_virtual; } }

        public IBulkObservableCollection<NetworkSummaryItemVM> NetworkSettings { get { return _network_settings; } }

        public bool HasStatusOutputs
        {
            // The getter reads the collection count, not _hasStatusOutputs, so the setter's role
            // is to raise the change notification.
            get { return _stat_items.Count > 0; }
            set { Set(() => HasStatusOutputs, ref _hasStatusOutputs, value); }
        }
        public bool HasFunctionBlocks
        {
            get { return _project.FunctionBlocks.Count > 0; }
        }
        public bool HasExternalTerminalBlocks
        {
            get
            {
                // Only inputs of module 0 are checked. Under IsSC10, a terminal with two users
                // already counts; otherwise it needs more than two users. For example, TotalUsers
                // 2 counts only under IsSC10.
                if (RootVM.IsSC10)
                {
                    _hasExternalTerminalBlocks = _project.Modules[0].Inputs.Any(i => i.Properties.Circuit.TerminalsValue.Any(t => t.TotalUsers > 1));
                }
                else
                {
                    _hasExternalTerminalBlocks = _project.Modules[0].Inputs.Any(i => i.Properties.Circuit.TerminalsValue.Any(t => t.TotalUsers > 2));
                }
                // The terminal block list is rebuilt only when the result is true. When it is
                // false, _etbs keeps its previous contents.
                if (_hasExternalTerminalBlocks)
                {
                    RefreshEtb();
                }

                return _hasExternalTerminalBlocks;
            }
        }

        private List<Input> inputlist = new List<Input>();
        private List<string> PinList = new List<string>();
 
        /// <summary>
        /// Rebuilds _etbs from module 0's inputs. Each terminal with more than one user and a pin
        /// not yet seen adds one block listing every input that touches that pin. For example,
        /// input A with pins P1 (3 users) and P2 (2 users) adds blocks numbered 1 and 2, and a
        /// later input B on P1 adds nothing. The cpt counter restarts at 1 for each input. PinList
        /// is cleared at the end so the next rebuild starts empty.
        /// </summary>
        private void RefreshEtb()
        {
            _etbs.Clear();
            inputlist.Clear();
            foreach (Input input in _project.Modules[0].Inputs)
            {
                var cpt = 1;
                foreach (Terminal t in input.Properties.Circuit.TerminalsValue)
                {
                    if (t.TotalUsers > 1 && !PinList.Contains(t.PinID))
                    {
                        PinList.Add(t.PinID);
                        inputlist = _project.Modules[0].Inputs.Where(i => i.Properties.Circuit.TerminalsValue.Any(ti=>ti.PinID == t.PinID)).ToList();
                        _etbs.Add(new ExternalTerminalBlockVM(inputlist, cpt++));
                    }
                }
            }
            PinList.Clear();
        }
 
        public bool HasInputTrackingGroups
        {
            // True when any tracking group has at least one entry.
            get { return _project.InputTrackingGroups.Any(g => g.Entries.Count > 0); }
        }

        public bool HasInputTrackingGroupsVirtual
        {
            get { return _project.InputTrackingGroupsVirtuals.Any(g => g.Entries.Count > 0); }
        }


        public bool HasSafetyOutputs
        {
            get { return _hasSafetyOutputs; }
            set { Set(() => HasSafetyOutputs, ref _hasSafetyOutputs, value); }
        }

        public bool HasResponseTimes
        {
            // Guards against reads before the constructor has assigned _time_items.
            get { return _time_items == null ? false : _time_items.Count > 0; }
        }

        public bool ShowResponseTimeDifferenceWarning
        {
            // Enumerates the iterator anew on each read, so the answer follows the current
            // response time sets.
            get { return ResponseTimeWarningTuples.Any(); }
        }

        public IEnumerable<Tuple<TextKey, TextKey>> ResponseTimeWarningTuples
        {
            get
            {
                // Collects the distinct warning keys of all response time sets. The result yields
                // at most two pairs, each pairing a justification note key with its warning key,
                // in a fixed order: associated response time first, then system reaction time.
                var items = _time_items.SelectMany(ti => ti.WarningNoteTextKeys()).Distinct().ToArray();
                if (items.Contains(TextKey.TimeTab_WarningAssociatedResponseTimeNotSatisfied))
                    yield return new Tuple<TextKey, TextKey>(TextKey.JustificationNote_AssociatedResponseTime,
                        TextKey.TimeTab_WarningAssociatedResponseTimeNotSatisfied);
                if (items.Contains(TextKey.TimeTab_WarningSystemReactionTimeNotSatisfied))
                    yield return new Tuple<TextKey, TextKey>(TextKey.JustificationNote_SystemResponseTime,
                        TextKey.TimeTab_WarningSystemReactionTimeNotSatisfied);
            }
        }

        public bool AreNotesVisible
        {
            get { return !string.IsNullOrEmpty(_project.Note); }
        }

        public bool IsEthernetEnabled
        {
            // Ethernet details are hidden in the confirmation dialog even when the project enables
            // Ethernet.
            get { return _project.IsEthernetEnabled && !_isConfirmationDialog; }
        }

        public bool IsPrinting { get { return RootVM.Find(MessengerInstance).IsPrinting; } }

        private string _author;
        public string Author
        {
            get { return _author; }
            private set { Set(() => Author, ref _author, value); }
        }

        private string _projectName;
        public string ProjectName
        {
            get { return _projectName; }
            private set { Set(() => ProjectName, ref _projectName, value); }
        }

        private string _file;
        public string File
        {
            get { return _file; }
            private set { Set(() => File, ref _file, value); }
        }

        /// <summary>
        /// Recomputed on each read as today's date in the current culture's long date format.
        /// </summary>
        public string Date { get { return DateTime.Today.ToLongDateString(); } }

        private TextVM _notes;
        public TextVM Notes
        {
            get { return new StringTextVM(_project.Note); }
            set { Set(() => Notes, ref _notes, value); }
        }
    }
}
