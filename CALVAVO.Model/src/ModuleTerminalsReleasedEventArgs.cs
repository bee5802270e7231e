/*
 * Event data naming the module whose terminals were released; the module reference is fixed at
 * construction.
 */
namespace CALVAVO.Model
{
    using System;

    public class ModuleTerminalsReleasedEventArgs : EventArgs
    {
        public readonly Module ParentModule;

        public ModuleTerminalsReleasedEventArgs(Module parentModule) { this.ParentModule = parentModule; }
    }
}
