/*
 * Concrete monitor that only passes its project to FunctionalMonitorBase and adds no behavior.
 */
namespace CALVAVO.Model.Services {
    public class FunctionalMonitor : FunctionalMonitorBase {
        #region public methods
        public FunctionalMonitor(Project project)
          : base(project) {
        }
        #endregion
    }

}
