using System;
using System.Collections.Generic;
using System.Linq;

namespace CALVAVO.ViewModel.Samples {
    /// <summary>
    /// A folder of the sample project tree, named by its dotted path in the resource names (for
    /// example "CALVAVO.ViewModel.Samples.Machines"). Folders with the same path are equal.
    /// </summary>
    public class SampleProjectFolder : ViewModelBase {

        private readonly string _path;

        public SampleProjectFolder(string path) {
            _path = path;
        }

        /// <summary>
        /// The last part of the path.
        /// </summary>
        public string Name {
            get { return _path.Split('.').Last(); }
        }

        public SampleProjectFolder ParentFolder {
            get {
                int dot = _path.LastIndexOf('.');
                return dot <= 0 ? null : new SampleProjectFolder(_path.Substring(0, dot));
            }
        }

        /// <summary>
        /// Sub-folders, then the sample projects directly inside this folder.
        /// </summary>
        public IEnumerable<ViewModelBase> Children {
            get { return ChildrenOf(SampleProject.SampleFolders(), SampleProject.SampleApplications()); }
        }

        public IEnumerable<ViewModelBase> ChildrenSc10 {
            get { return ChildrenOf(SampleProject.SampleFoldersSc10(), SampleProject.SampleApplicationsSc10()); }
        }

        private IEnumerable<ViewModelBase> ChildrenOf(IEnumerable<SampleProjectFolder> folders, IEnumerable<SampleProject> projects) {
            return folders.Where(f => this.Equals(f.ParentFolder)).Cast<ViewModelBase>()
                .Concat(projects.Where(p => this.Equals(p.ParentFolder)))
                .ToList();
        }

        public override string ToString() {
            return Name;
        }

        public override bool Equals(object obj) {
            var other = obj as SampleProjectFolder;
            return other != null && string.Equals(other._path, _path, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode() {
            return _path.ToLowerInvariant().GetHashCode();
        }
    }
}
