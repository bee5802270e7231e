namespace CALVAVO.ViewModel.Info
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;
    using CALVAVO.Model;
    using CALVAVO.Model.Element;
    using CALVAVO.Model.Functional;
    using CALVAVO.Model.Property;

    /// <summary>The infoview base class of all info views.</summary>
    /// <typeparam name="TModel">The model type</typeparam>
    public abstract class InfoviewBase<TModel> : ViewModelBase, IInfoView
    {
        /// <summary>Initializes a new instance of the <see cref="InfoviewBase{TModel}"/> class.</summary>
        /// <param name="model">The model.</param>
        /// <param name="project">The project.</param>
        public InfoviewBase(TModel model, Project project)
        {
            _model = model;
            _project = project;
        }

        /// <summary>
        /// The model.
        /// </summary>
        protected readonly TModel _model;

        /// <summary>
        /// The project.
        /// </summary>
        protected readonly Project _project;

        /// <summary>
        /// The delete command.
        /// </summary>
        public abstract ICommand DeleteCommand { get; }

        /// <summary>
        /// Updates the given Element to be on a new page.
        /// </summary>
        protected static void UpdateFunctionalPage(Project project, Model.Element.Base element, Page newPage)
        {
            // This is the placement from before the move; it is later added as a reference
            // location when connections remain on the old page.
            var masterPlacement = element.Properties.MasterLocation.Value;

            Page oldPage = element.Properties.MasterLocation.Value.Page;
            GridPlacement newPlacement = null;
            bool hadReferenceEntry = false;
            // True when an element mastered on the old page takes input from this element's
            // output, so a reference must stay on the old page to show that connection.
            bool showsExternalConnections = newPage.Project.FunctionalConnections.Where(
                    fc => fc.Input.Owner.MasterLocation.Value.Page == oldPage).Any(
                     fc => fc.Output.Owner.Parent == element);

            // Update the location
            // 1. Check functional output reference entry
            if (newPage.HasReferenceEntry(element.Properties.OutputNodePrimary, out int rRow, out int rColumn))
            {
                hadReferenceEntry = true;

                newPlacement = new GridPlacement(newPage, rRow, rColumn);
            }
            else
            {
                // Try the master placement column first
                List<int> tryCols = new List<int>();
                tryCols.Add(masterPlacement.Column);

                // Column 0 is only tried for elements one row high.
                if (element.GridRowHeight == 1)
                {
                    tryCols.Add(0);
                }

                // IMPORTANT do not set columns smaller than 1 width
                tryCols.AddRange(Enumerable.Range(1, Model.Constants.FUNCTIONAL_DIAGRAM_COLUMNS - 2));

                foreach (int col in tryCols)
                {
                    if (newPage.GetNextAvailableRow(col, element.GridRowHeight, out int row))
                    {
                        newPlacement = new GridPlacement(newPage, row, col);
                        break;
                    }
                }
            }

            // Changes are made on a copy and applied with one project update, so the element is
            // never left half updated.
            var copyProperties = element.Properties.CreateCopy();

            if (newPlacement != null)
            {
                copyProperties.MasterLocation.Value = newPlacement;
            }

            if (hadReferenceEntry)
            {
                // newPlacement is set whenever hadReferenceEntry is true, so this runs only after
                // a placement has been found.
                var oldPlacement = copyProperties.ReferenceLocations.Value.FirstOrDefault(rgp => rgp.Page == newPlacement.Page);
                copyProperties.ReferenceLocations.Value.Remove(oldPlacement);
            }

            if (showsExternalConnections)
            {
                copyProperties.ReferenceLocations.Value.Add(masterPlacement);
            }

            project.UpdateElementProperties(element, copyProperties);
        }

        /// <summary>
        /// Gets available pages on which the given element could be placed on.
        /// </summary>
        /// <param name="project">The project instance</param>
        /// <param name="element">The element</param>
        protected static IEnumerable<Page> ValidPagesForElement(Project project, Model.Element.Base element)
        {
            // relocation not possible if at least one input is connected from another page.
            if (element.Properties.InputNodes.Any(inNode => inNode.ConnectedSourcesCount > 0))
            {
                return new[] { element.Properties.MasterLocation.Value.Page };
            }
            else
            {
                // 1. Find all pages, where a further element can be placed on (i.e. pages where the first Element could be placed on)
                var pagesWithSpace = project.FunctionalPages.Where(page => page.GetNextAvailableRow(0, 1, out int row));

                // 2. Find pages where we already have an element or reference entry
                var alreadyPresentOnPages = project.FunctionalPages.Where(page => page.HasElementEntry(element)
                                                                               || page.HasReferenceEntry(element.Properties.OutputNodePrimary));

                // combine pagesWithSpace and alreadyPresentOn Pages.
                return pagesWithSpace.Union(alreadyPresentOnPages).Distinct().OrderBy(page => project.FunctionalPages.IndexOf(page)).ToArray();
            }
        }
    }
}
