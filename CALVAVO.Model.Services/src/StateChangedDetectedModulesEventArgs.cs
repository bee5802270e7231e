/*
 * Event data holding the list of detected modules.
 */
using System;
using System.Collections.Generic;
using CALVAVO.Device;

namespace CALVAVO.Model.Services
{

    public class StateChangedDetectedModulesEventArgs : EventArgs {
        #region public members
        public readonly List<ModuleInformation> DetectedModules = new List<ModuleInformation>();
        #endregion

        #region public methods

        /// <summary>
        /// Copies the entries into its own list, so later changes to the caller's list don't show
        /// here; a null argument makes AddRange throw ArgumentNullException.
        /// </summary>
        public StateChangedDetectedModulesEventArgs(List<ModuleInformation> detectedModules) {
            DetectedModules.AddRange(detectedModules);
        }

        #endregion

    }

}
