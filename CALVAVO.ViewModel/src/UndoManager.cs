/*
 * Keeps undo and redo history for the root view model's project as snapshots. Each snapshot pairs
 * an XML form of the project with the root's confirmed binary project. A snapshot is pushed when
 * the root model is replaced and whenever the root reports updates, the undo stack is capped at 20
 * entries, and redo is cleared on each new change. The top of the undo stack stands for the
 * current state, so undo restores the entry beneath it and moves the top to the redo stack. The
 * UndoRedoInProgress flag guards restores so that the model swaps and updates they trigger neither
 * push snapshots nor clear history.
 */
using log4net;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;
using CALVAVO.ViewModel;
using CALVAVO.Common.Collections;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.Interfaces;
using CALVAVO.ViewModel.Command;
using System.Collections.Specialized;
using CALVAVO.Model.Services;
using CALVAVO.ViewModel.WiringDiagram;

namespace CALVAVO.ViewModel
{
    public class UndoManager:ViewModelBase
    {
        
        private static readonly ILog _log = LogManager.GetLogger(typeof(UndoManager));

        /// <summary>
        /// True for the length of a restore. While it is true, model changes neither clear nor push
        /// history.
        /// </summary>
        private bool _undoRedoInProgress = false;
        private readonly BulkObservableCollection<ProjectPair> _undoStack = new BulkObservableCollection<ProjectPair>();
        private readonly BulkObservableCollection<ProjectPair> _redoStack = new BulkObservableCollection<ProjectPair>();
        
        private readonly RootVM _rootVM;

        private Project _activeModel;
        private XmlProject _activeXml;
        private StandardCommand _undoCommand;
        private StandardCommand _redoCommand;

        public UndoManager(RootVM rootVM)
        {
            
            _rootVM = rootVM;
            _rootVM.PropertyChanged +=RootVM_PropertyChanged;

            _rootVM.ModelSwappedOut += RootVM_ModelSwappedOut;
            _rootVM.ModelHadUpdates += ActiveModel_ProjectUpdated;

            _undoStack.CollectionChanged += undoStack_CollectionChanged;

            
            // Seeds history: a non-null model becomes the first undo entry. Undo never removes
            // that entry, since CanUndo needs at least two.
            ActiveModel = _rootVM.Model;
        }

        void undoStack_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _log.DebugFormat("UndoStack.{0}", e.Action);
        }
        
        void RootVM_ModelSwappedOut(object sender, Common.ChangesCompletedEventArgs e)
        {
            _log.DebugFormat("RootVM.ModelSwappedOut");
            ActiveModel = _rootVM.Model;
        }

        private void RootVM_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.StartsWith("Model"))
            {
                _log.DebugFormat("RootVM.PropertyChanged.{0}",e.PropertyName);
            }
        }

        public bool UndoRedoInProgress
        {
            get { return _undoRedoInProgress; }
            set
            {
                // Logs only when Set reports an actual change.
                if (Set(() => UndoRedoInProgress, ref _undoRedoInProgress, value))
                {
                    _log.DebugFormat("UndoRedoInProgress=>{0}", value);
                }
            }
        }

        private Project ActiveModel
        {
            get { return _activeModel; }
            set
            {
                // Assigning the same reference does nothing, so no snapshot is added.
                if (_activeModel != value)
                {
                    if (_log.IsInfoEnabled) _log.Info("ActiveModel changing");
                    // A model swap outside undo or redo starts fresh history. During a restore the
                    // stacks are kept, because the swap is the restore itself.
                    if (UndoRedoInProgress==false)
                    {
                        _undoStack.Clear();
                        _redoStack.Clear();
                    }
                    _activeModel = value;
                    if (_activeModel != null)
                    {
                        var projectXml = new XmlProject(_activeModel, new Model.Services.XMLConfigurationWriter());
                        // ModelConfirmed may be null; RestoreProjectPair then rebuilds the project
                        // from the XML alone.
                        var projectBinary = _rootVM.ModelConfirmed;
                        
                        ActiveXml = projectXml;
                        // During a restore the restored entry is already on the undo stack, so it
                        // is not added again.
                        if (!UndoRedoInProgress)
                            _undoStack.Add(new ProjectPair(projectXml, projectBinary));
                    }
                }
            }
        }

        /// <summary>
        /// Each root model update becomes a new undo entry. Redo history is dropped because it no
        /// longer follows from the current state.
        /// </summary>
        private void ActiveModel_ProjectUpdated(object sender, EventArgs e)
        {
            
            // Updates caused by a restore must not be recorded, or undo would push the restored
            // state and clear redo.
            if (UndoRedoInProgress) return;
            
            if (_log.IsInfoEnabled) _log.Info("ActiveModel_ProjectUpdated");
            var projectXml = new XmlProject(_activeModel, new Model.Services.XMLConfigurationWriter());
            var projectBinary = _rootVM.ModelConfirmed;

            _undoStack.Add(new ProjectPair(projectXml, projectBinary));
            ActiveXml = projectXml;            
            _redoStack.Clear();

            // Example: with 20 entries, a new change makes 21, and the oldest entry at index 0 is
            // dropped to get back to 20.
            while (_undoStack.Count > 20)
                _undoStack.RemoveAt(0);  // remove the oldest item
        }

        public XmlProject ActiveXml
        {
            get { return _activeXml; }
            protected set { Set(() => ActiveXml, ref _activeXml, value); }
        }

        public StandardCommand UndoCommand
        {
            get
            {
                if (_undoCommand == null)
                {
                    _undoCommand = new StandardCommand(
                        OnUndo,
                        CanUndo);
                }
                return _undoCommand;
            }
        }

        /// <summary>
        /// Example: with snapshots A, B, C on the undo stack and C current, undo restores B and
        /// moves C to redo, leaving A and B with B on top.
        /// </summary>
        private void OnUndo()
        {
            // Set before refreshing command states so that CanUndo and CanRedo report false while
            // the restore runs.
            UndoRedoInProgress = true;

            UndoCommand.RaiseCanExecuteChanged();
            RedoCommand.RaiseCanExecuteChanged();

            if (_log.IsInfoEnabled) _log.Info("Undo");

            // The selected page's position is saved because the restore replaces the model and its
            // pages. The same index is selected again afterwards if it still exists.
            var pageIndex = _rootVM.Functional.Pages.IndexOf(_rootVM.Functional.SelectedPage);

            // Needs at least two entries, which CanUndo enforces; with fewer, this index throws.
            var targetEntry = _undoStack[_undoStack.Count - 2];
            RestoreProjectPair(targetEntry);
            
            var removedEntry = _undoStack[_undoStack.Count - 1];
            _redoStack.Add(removedEntry);
            _undoStack.Remove(removedEntry);

            if (pageIndex >= 0 && _rootVM.Functional.Pages.Count > pageIndex)
                _rootVM.Functional.SelectPageCommand.Execute(_rootVM.Functional.Pages[pageIndex]);

            // The flag is cleared only after this returns, so model updates raised before then are
            // still ignored.
            AllowUIToUpdate();
            UndoRedoInProgress = false;
            UndoCommand.RaiseCanExecuteChanged();
            RedoCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Undo needs a snapshot beneath the current one. It is refused during a restore, for
        /// wiring diagram projects, and in live or simulation device mode.
        /// </summary>
        private bool CanUndo()
        {
            return _undoStack.Count > 1
                && !_undoRedoInProgress
                && !(ActiveModel is WiringDiagramProject)
                && (RootVM.DeviceVM.IsLiveMode == false)
                && (RootVM.DeviceVM.IsSimulationMode == false);
        }

        /// <summary>
        /// Undo last change but don't redo it
        /// </summary>
        public void UndoWithoutRedo()
        {
            // Unlike OnUndo, the removed entry is thrown away instead of pushed to redo, and only
            // the undo command's state is refreshed. The caller must make sure at least two undo
            // entries exist.
            UndoRedoInProgress = true;

            UndoCommand.RaiseCanExecuteChanged();

            if (_log.IsInfoEnabled) _log.Info("Undo");

            var pageIndex = _rootVM.Functional.Pages.IndexOf(_rootVM.Functional.SelectedPage);
            
            var targetEntry = _undoStack[_undoStack.Count - 2];
            RestoreProjectPair(targetEntry);

            var removedEntry = _undoStack[_undoStack.Count - 1];
            _undoStack.Remove(removedEntry);

            if (pageIndex >= 0 && _rootVM.Functional.Pages.Count > pageIndex)
                _rootVM.Functional.SelectPageCommand.Execute(_rootVM.Functional.Pages[pageIndex]);

            AllowUIToUpdate();
            UndoRedoInProgress = false;
            UndoCommand.RaiseCanExecuteChanged();
        }
        

        public StandardCommand RedoCommand
        {
            get
            {
                if (_redoCommand == null)
                {
                    _redoCommand = new StandardCommand(
                        OnRedo,
                        CanRedo);
                }
                return _redoCommand;
            }
        }

        private void OnRedo()
        {
            UndoRedoInProgress = true;

            UndoCommand.RaiseCanExecuteChanged();
            RedoCommand.RaiseCanExecuteChanged();

            if (_log.IsInfoEnabled) _log.Info("Redo");

            var pageIndex = _rootVM.Functional.Pages.IndexOf(_rootVM.Functional.SelectedPage);
            
            // The newest redo entry moves to the undo stack before the restore and becomes the
            // current top. ActiveModel sees the flag set and does not push it a second time.
            var targetEntry = _redoStack[_redoStack.Count - 1];
            _redoStack.Remove(targetEntry);
            _undoStack.Add(targetEntry);
            RestoreProjectPair(targetEntry);

            if (pageIndex >= 0 && _rootVM.Functional.Pages.Count > pageIndex)
                _rootVM.Functional.SelectPageCommand.Execute(_rootVM.Functional.Pages[pageIndex]);

            AllowUIToUpdate();
            UndoRedoInProgress = false;
            UndoCommand.RaiseCanExecuteChanged();
            RedoCommand.RaiseCanExecuteChanged();
        }
        
        private bool CanRedo()
        {
            // Redo needs at least one redo entry and the same mode conditions as CanUndo.
            return _redoStack.Count > 0
                && !_undoRedoInProgress
                && !(ActiveModel is WiringDiagramProject)
                && (RootVM.DeviceVM.IsLiveMode == false)
                && (RootVM.DeviceVM.IsSimulationMode == false);
        }

        
        /// <summary>
        /// Rebuilds a project from the XML snapshot. Without a binary snapshot, the rebuilt project
        /// becomes the root model and is marked unsaved. Otherwise the root is loaded from the
        /// binary with the XML project's Ethernet properties.
        /// </summary>
        private void RestoreProjectPair(ProjectPair restoreEntry)
        {
            // the xml is always created so we use that to create a copy of the project at the time
            var xmlProject = restoreEntry.Xml.ToProject(new Model.Services.XMLConfigurationReader());
            if (restoreEntry.Binary == null)
            {

                _rootVM.Model = xmlProject;
                _rootVM.ModelIsSaved = false;

            }
            else
            {

                // ethernetprops need to come from the xml project
                _rootVM.ModelSetFromBinary(restoreEntry.Binary, xmlProject.EthernetProperties, false);
            }
        }

        /// <summary>
        /// Snapshot pair: Xml is required, while Binary may be null.
        /// </summary>
        private class ProjectPair
        {
            public XmlProject Xml { get; private set; }
            public BinaryProject Binary { get; private set; }

            public ProjectPair(XmlProject xml, BinaryProject binary)
            {
                if (xml == null) throw new ArgumentNullException("xml");
                
                Xml = xml;
                Binary = binary;
            }
        }

    }
}
