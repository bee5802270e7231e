/*
 * Exposes sample projects embedded as manifest resources in this assembly and opens one as the
 * current model. Each instance wraps one resource name, and the dotted segments of that name
 * (minus any "xsc" segment) give its display name, its chain of parent folders and a backslash
 * display path. The static methods scan the resource list on first call and cache the result in
 * two sets, split by whether a name contains "scr_p_samples". The folder lists are derived from
 * the ancestors of those samples. OpenCommand asks about unsaved changes, parses the resource
 * stream into a project and installs it on RootVM.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using CALVAVO.ViewModel.Command;
using CALVAVO.Model;
using CALVAVO.Model.Services;

namespace CALVAVO.ViewModel.Samples {
    public class SampleProject : ViewModelBase {

        private readonly Assembly _assembly;
        /// <summary>
        /// The assembly holding the resource and its full manifest name; the name is the only
        /// source for NameParts, the folders and all display text.
        /// </summary>
        private readonly string _resourceName;
        
        /// <summary>
        /// Lazily filled caches, where null means not yet built. Each holds a deferred OrderBy over
        /// a list that is built once, so the sort runs again on every enumeration.
        /// </summary>
        private static IEnumerable<SampleProject> _sampleApplications;
        private static IEnumerable<SampleProject> _sampleApplicationsSc10;
        private static IEnumerable<SampleProjectFolder> _sampleFolders;
        private static IEnumerable<SampleProjectFolder> _sampleFoldersSc10;
        
        public SampleProject(Assembly assembly, string resourceName) {

            _assembly = assembly;
            _resourceName = resourceName;
        }

        public string Name {
            get {
                // Numbered by 1-based position among the parent folder's sample children, so the
                // second sample in a folder, with a name ending "My-Sample.xsc", shows as "2. My
                // Sample". Folders whose name contains "SC10" or "SCR_P" are looked up in
                // ChildrenSc10 instead of Children.
                string name = NameParts.Last().Replace("-", " ");
                int index = 0;
                if(ParentFolder.Name.Contains("SC10") || ParentFolder.Name.Contains("SCR_P")) {
                    index = ParentFolder.ChildrenSc10.OfType<SampleProject>().ToList().IndexOf(this);
                }
                else
                    index = ParentFolder.Children.OfType<SampleProject>().ToList().IndexOf(this);
                return string.Format("{0}. {1}", index + 1, name);
            }
        }

        public string[] NameParts {
            get {
                // Splits the resource name on dots and drops any "xsc" segment in any letter case.
                // For example, "CALVAVO.ViewModel.Samples.Basic.My-Sample.xsc" gives CALVAVO,
                // ViewModel, Samples, Basic and My-Sample. The parts are recomputed on every read.
                string[] splitChars = new string[] { "." };
                return _resourceName
                        .Split(splitChars, StringSplitOptions.RemoveEmptyEntries)
                        .Where(s => s.ToLower() != "xsc")
                        .ToArray();
            }
        }

        public override string ToString() {
            // Removes the namespace and its trailing dot, so the example above reads
            // "Basic.My-Sample.xsc"; unlike NameParts, the xsc segment stays.
            string prefix = typeof(SampleProject).Namespace;
            return _resourceName.Replace(prefix + ".", "");
        }

        private StandardCommand<Object> _openCommand;
        public StandardCommand<object> OpenCommand {
            get {
                // Built on first read; it can execute only while RootVM is not in simulation mode.
                if (_openCommand == null) {
                    _openCommand = new StandardCommand<object>(
                            OnOpen,
                            (o) => !RootVM.IsSimulationMode
                        );
                }

                return _openCommand;
            }
        }

        /// <summary>
        /// When the user declines to save, the project is still opened and unsaved changes are
        /// lost; only Cancel, or a save that did not happen, stops the open.
        /// </summary>
        private void OnOpen(object o) {

            if (!RootVM.ModelIsSaved) {
                // prompt to save changes
                var args = RootVM.DialogProvider.AskSaveDontCancel();

                if (args == SaveCancelResult.SAVE) {
                    RootVM.OnSave();
                    // A cancelled or failed save keeps the unsaved project open.
                    if (!RootVM.ModelIsSaved)
                        return;
                }
                else if (args == SaveCancelResult.CANCEL) {
                    return;
                }
            }

            // load from sample project resource

            XmlProject dto;
            // The stream is disposed as soon as the using block ends, so whatever XmlProject needs
            // from it is read in its constructor; conversion to the model happens afterwards.
            using (Stream stream = OpenStream()) {
                dto = new XmlProject(stream);
            }
            var project = dto.ToProject(new XMLConfigurationReader());

            // The loaded sample records its resource path in SampleProjectPath, and ModelFile is
            // cleared so that no file on disk is associated with it.
            RootVM.SampleProjectPath = GetSampleProjectResourceDisplayPath();
            RootVM.Model = project;
            RootVM.IsSC10 = RootVM.Model.MasterId == 4;
            
            RootVM.ModelFile = null;
        }

        private string GetSampleProjectResourceDisplayPath() {

            // For the example above this gives "Samples\Basic\My-Sample"; every segment equal to
            // CALVAVO or ViewModel is dropped, wherever it appears.
            return string.Join("\\", NameParts
                                            .Where(s => s != "CALVAVO" && s != "ViewModel")
                                );
        }
        
        public Stream OpenStream() {
            // Returns the raw embedded resource stream, or null if the name is not in the
            // assembly's manifest; the caller owns and disposes it.
            return _assembly.GetManifestResourceStream(_resourceName);
        }

        public IEnumerable<ViewModelBase> Children {
            // A sample is a leaf in the folder tree and returns null here rather than an empty
            // sequence.
            get { return null; }
        }

        public SampleProjectFolder ParentFolder {
            get {
                // The folder is every part but the last, joined with dots, so the example gives
                // "CALVAVO.ViewModel.Samples.Basic". A single-part name gives an empty string and
                // so no parent. A new SampleProjectFolder is built on each read.
                var parentFolderName = string.Join(".", NameParts.Take(NameParts.Length - 1).ToArray());
                if (parentFolderName == "") return null;
                if (parentFolderName == null) return null;
                return new SampleProjectFolder(parentFolderName);
            }
        }

        public IEnumerable<SampleProjectFolder> ParentFolders {
            get {

                // Walks up through each folder's ParentFolder until it is null, nearest folder
                // first; the result feeds SampleFolders and SampleFoldersSc10.
                var folder = ParentFolder;
                var folders = new List<SampleProjectFolder>();

                while (folder != null) {

                    folders.Add(folder);
                    folder = folder.ParentFolder;
                }

                return folders.ToArray();
            }
        }


        public static IEnumerable<SampleProject> SampleApplications() {
            if (_sampleApplications == null) {
                
                var list = new List<SampleProject>();
                
                // Only resources of the assembly containing this class are scanned. Names must
                // start with this class's namespace, compared case-insensitively, and must not
                // contain "scr_p_samples", which the SC10 list takes instead.
                var assembly = Assembly.GetExecutingAssembly();
                var resourceNames = assembly.GetManifestResourceNames();
                var namespaceName = typeof(SampleProject).Namespace;
                foreach (string resource in resourceNames) {
                    if (resource.ToLower().StartsWith(namespaceName.ToLower())
                       && !resource.ToLower().Contains("scr_p_samples")) {
                        list.Add(new SampleProject(assembly, resource));
                    }
                }

                _sampleApplications = list.OrderBy((o) => o._resourceName);
            }

            return _sampleApplications;
        }
        public static IEnumerable<SampleProject> SampleApplicationsSc10() {
            if (_sampleApplicationsSc10 == null) {

                var list = new List<SampleProject>();

                var assembly = Assembly.GetExecutingAssembly();
                var resourceNames = assembly.GetManifestResourceNames();
                foreach (string resource in resourceNames) {
                    // The match may be anywhere in the name and in any case, with no namespace
                    // check as in SampleApplications.
                    if (resource.ToLower().Contains("scr_p_samples")) {
                        list.Add(new SampleProject(assembly, resource));
                    }
                }

                _sampleApplicationsSc10 = list.OrderBy((o) => o._resourceName);
            }

            return _sampleApplicationsSc10;
        }

        public static IEnumerable<SampleProjectFolder> SampleFolders() {
            if (_sampleFolders == null) {
                // Collects every ancestor folder of every sample, removes repeats using
                // SampleProjectFolder's default equality, and sorts the result by Name.
                _sampleFolders = SampleApplications()
                    .SelectMany((s) => s.ParentFolders)
                    .Distinct()
                    .OrderBy((s) => s.Name);
            }

            return _sampleFolders;
        }

        public static IEnumerable<SampleProjectFolder> SampleFoldersSc10() {
            if (_sampleFoldersSc10 == null) {
                _sampleFoldersSc10 = SampleApplicationsSc10()
                    .SelectMany((s) => s.ParentFolders)
                    .Distinct()
                    .OrderBy((s) => s.Name);
            }

            return _sampleFoldersSc10;
        }

        public static SampleProjectFolder RootFolder {
            get {
                // Built anew on each read from this class's namespace, which is the prefix every
                // name in SampleApplications starts with.
                return new SampleProjectFolder(typeof(SampleProject).Namespace);
            }
        }
    }
}
