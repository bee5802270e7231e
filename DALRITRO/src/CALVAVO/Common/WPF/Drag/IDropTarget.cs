/*
 * A drop target exposes only a DragDropContext, as drag sources do.
 */
namespace CALVAVO.Common.WPF.Drag
{
    public interface IDropTarget
    {
        DragDropContext DragDropContext { get; }
    }
}
