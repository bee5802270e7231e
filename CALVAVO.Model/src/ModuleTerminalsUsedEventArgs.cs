/*
 * Event data naming the module whose terminals were taken into use; the module reference is fixed
 * at construction.
 */
namespace CALVAVO.Model
{
    using System;

    public class ModuleTerminalsUsedEventArgs : EventArgs
    {
        public readonly Module ParentModule;

        public ModuleTerminalsUsedEventArgs(Module parentModule) { this.ParentModule = parentModule; }
    }
}
