/*
 * Defines what a draggable object exposes: whether dragging is allowed, its DragDropContext, its
 * valid and potential drop targets, and completion with an array of targets.
 */
using System.Windows;
using System.ComponentModel;

namespace CALVAVO.Common.WPF.Drag
{
    public interface IDragSource : INotifyPropertyChanged
   {
      bool CanDrag { get; }
      DragDropContext DragDropContext { get; }
      void GetDropTargets(out IDropTarget[] valid, out IDropTarget[] potential);
      void DragComplete(IDropTarget[] target);
   }

   public interface IDragSourceHandleOffset : IDragSource, INotifyPropertyChanged
   {
      Vector HandleOffset(Vector origVector);
   }
}
