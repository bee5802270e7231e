using System;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.ViewModel.Dialogs.EditProperties;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel
{
    public partial class RootVM
    {
        /// <summary>
        /// Opens the properties dialog for the project or an element. The dialog edits a copy;
        /// saving puts the copy into the project (one undo step) and then runs onComplete.
        /// </summary>
        private void OnEditObject(object editObject, Action onComplete)
        {
            CALVAVO.Model.Project project = Model;
            EditPropertiesVM vm = null;

            if (editObject is CALVAVO.Model.Project)
            {
                // The dialog changes only this copy. The project changes only when the save
                // callback runs.
                CALVAVO.Model.Property.Owner copy = project.ProjectProperties.CreateCopy();
                vm = new EditPropertiesVM(project, copy, edited =>
                {
                    project.UpdateProjectProperties(edited);
                    if (onComplete != null)
                        onComplete();
                }, ElementType.None);
                vm.Header = IsSC10 ? new KeyTextVM(TextKey.DIALOG_SC10_SETTINGS) : new KeyTextVM(TextKey.DIALOG_CALVAVO_SETTINGS);
            }
            else if (editObject is CALVAVO.Model.Element.Base)
            {
                var element = (CALVAVO.Model.Element.Base)editObject;
                CALVAVO.Model.Property.Owner copy = element.Properties.CreateCopy();
                vm = new EditPropertiesVM(project, copy, edited =>
                {
                    project.UpdateElementProperties(element, edited);
                    if (onComplete != null)
                        onComplete();
                }, element.Type);
            }

            // Any other object type opens no dialog, and onComplete never runs.
            if (vm != null)
            {
                ShowDialog(vm);
            }
        }
    }
}
