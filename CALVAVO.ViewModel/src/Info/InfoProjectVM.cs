/*
 * Shows a project's properties in an info view and keeps them current. The constructor subscribes
 * to the project's property changes and then runs the same handler once. That handler copies the
 * quick-view property list and the author, configuration name, project name and note values into
 * bindable properties. Each setter goes through Set, so bound views hear of every change. The edit
 * command sends a message carrying the project, and the delete command can never execute.
 */
namespace CALVAVO.ViewModel.Info
{
    using GalaSoft.MvvmLight.Command;
    using System.Collections.Generic;
    using System.Linq;
    using CALVAVO.Common.WeakEvents;
    using CALVAVO.Language;
    using CALVAVO.Model;
    using CALVAVO.Model.Functional;
    using CALVAVO.Model.Property;
    using CALVAVO.ViewModel.Command;
    using CALVAVO.ViewModel.Text;


    /// <summary>
    /// Represents the view model for the project information view.
    /// </summary>
    public class InfoProjectVM : ViewModelBase, IInfoView
    {
        /// <summary>
        /// The project whose properties are mirrored here; it is fixed for the life of this view
        /// model.
        /// </summary>
        private readonly Project _project;

        private IEnumerable<KVPInfo> _properties;
        private string _author;
        private string _configurationName;
        private string _projectName;
        private string _notes;
        private EditModeCommand _editCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="InfoProjectVM"/> class.
        /// </summary>
        /// <param name="project">The project.</param>
        public InfoProjectVM(Project project)
        {
            _project = project;
            // The handler reaches the view model through the t argument the weak-event helper
            // passes in, rather than by capturing this.
            _project.PropertyChangedWeakSubscribe(this, (t, s, e) => t.project_PropertyChanged(s, e));
            // Fills every property once at construction. The handler ignores both sender and
            // arguments, so passing nulls is fine.
            project_PropertyChanged(null, null);
        }

        private void project_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any property change, whatever its name, rebuilds the whole list and rereads all four
            // values. ToArray makes a new array each time, so Set sees a new reference and raises
            // a change for Properties.
            this.Properties = KVPInfo.FromProperties(_project.ProjectProperties, KVPInfo.KVPLocation.QuickView).ToArray();

            this.Author = _project.ProjectProperties.Author.Value;
            this.ConfigurationName = _project.ProjectProperties.ConfigurationName.Value;
            this.ProjectName = _project.ProjectProperties.ProjectName.Value;
            this.Notes = _project.ProjectProperties.Note.Value;
        }

        /// <summary>
        /// Gets the properties.
        /// </summary>
        public IEnumerable<KVPInfo> Properties
        {
            get => _properties;
            private set => this.Set(() => this.Properties, ref _properties, value);
        }

        /// <summary>
        /// Gets the Author.
        /// </summary>
        /// <value>The Project Author.</value>
        public string Author
        {
            get => _author;
            private set => this.Set(() => this.Author, ref _author, value);
        }

        /// <summary>
        /// Gets the Configuration Name.
        /// </summary>
        /// <value>The Configuration Name.</value>
        public string ConfigurationName
        {
            get => _configurationName;
            private set => this.Set(() => this.ConfigurationName, ref _configurationName, value);
        }

        /// <summary>
        /// Gets the Project Name.
        /// </summary>
        /// <value>The Project Name.</value>
        public string ProjectName
        {
            get => _projectName;
            private set => this.Set(() => this.ProjectName, ref _projectName, value);
        }

        /// <summary>
        /// Gets the Notes.
        /// </summary>
        /// <value>The notes.</value>
        public string Notes
        {
            get => _notes;
            private set => this.Set(() => this.Notes, ref _notes, value);
        }

        /// <summary>
        /// Gets the delete command.
        /// </summary>
        public System.Windows.Input.ICommand DeleteCommand
        {
            // A new command is built on each read, and its can-execute delegate returns false, so
            // deleting a project is never offered here.
            get => new StandardCommand(() => { }, () => false);
        }

        /// <summary>
        /// Gets the edit command.
        /// </summary>
        public EditModeCommand EditCommand
        {
            get
            {
                if (_editCommand == null)
                {
                    // Created on first access and then reused, so every binding sees the same
                    // command instance and its label.
                    _editCommand = new EditModeCommand(this.MessengerInstance, this.OnEdit, this.CanEdit);
                    _editCommand.Label = TextVM.FromTextKey(TextKey.Edit);
                }

                return _editCommand;
            }
        }

        private void OnEdit()
        {
            // Only the message is sent; whatever receives EditObjectMessage decides how the
            // project is edited.
            var msg = new Messages.EditObjectMessage(_project);
            this.MessengerInstance.Send(msg);
        }

        private bool CanEdit()
        {
            return true;
        }
    }
}
