/*
 * Builds the summary tree's fixed, ordered list of eight root nodes and exposes a filtered view of
 * it as RootNodes.
 */
using CALVAVO.Common.Collections;

using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Tree
{
    public class TreeViewSummaryVM : ViewModelBase
    {
       
        private readonly Project _project;
        private IBulkObservableCollection<ITreeNodeVM> _visibleNodes;

        private BulkObservableCollection<ITreeNodeVM> _rootNodes = new BulkObservableCollection<ITreeNodeVM>();
        public TreeViewSummaryVM(Project project)
        {
            _project = project;
            _rootNodes = new BulkObservableCollection<ITreeNodeVM>();
            _rootNodes.Add(new ProjectNode(_project, new KeyTextVM(Language.TextKey.TEXT_VIEW_TREE_PROJECT)));
            _rootNodes.Add(new StaticLeafNode(new KeyTextVM(Language.TextKey.TEXT_VIEW_TREE_BUILD)));
            _rootNodes.Add(new StaticLeafNode(new KeyTextVM(Language.TextKey.TEXT_VIEW_TREE_COMPONENTS)));
            _rootNodes.Add(new ModuleSummaryNode(_project));
            _rootNodes.Add(new FunctionBlocksNode(_project));
            _rootNodes.Add(new VirtualOutputsNode(_project));
            _rootNodes.Add(new InputGroupSummaryVM(_project));
            _rootNodes.Add(new BuildEntriesNode(_project));
            // CreateFilteredCopyOnPropertyChanged applies IncludeNodeInRoot to the root nodes;
            // RootNodes returns this filtered collection, not _rootNodes.
            _visibleNodes = _rootNodes.CreateFilteredCopyOnPropertyChanged(n => IncludeNodeInRoot(n));
        }

        /// <summary>
        /// Only InputGroupSummaryVM can be hidden: with zero children it is left out, e.g. a
        /// project without input groups. Every other node is always kept.
        /// </summary>
        private static bool IncludeNodeInRoot(ITreeNodeVM node)
        {
            if (node is InputGroupSummaryVM)
                return node.Children.Count > 0;
            return true;
        }

        public IBulkObservableCollection<ITreeNodeVM> RootNodes
        {
            get { return _visibleNodes; }
        }
    }
}
