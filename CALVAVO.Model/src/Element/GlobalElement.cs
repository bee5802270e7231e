/*
 * Element contracts: each element has properties, change and update events, a category, a type and
 * a full name. Input and physical elements add a typed view, and physical ones also use terminals
 * and have a parent module.
 */
using System.ComponentModel;

namespace CALVAVO.Model.Element
{
    public interface IBase : Property.IOwner, INotifyPropertyChanged
    {
        event System.EventHandler<System.EventArgs> Updated;
        Base AsElementBase { get; }
        CategoryType Category { get; }
        ElementType Type { get; }
        string FullName { get; }
    }

    public interface IInputElement : IBase
    {
        Input AsInputElement { get; }
    }
    
    public interface IPhysicalElement : Terminals.IUser, IBase
    {
        Module ParentModule { get; }
    }
}
