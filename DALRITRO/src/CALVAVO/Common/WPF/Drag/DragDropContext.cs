using System;
using System.Windows;

namespace CALVAVO.Common.WPF.Drag
{
    /// <summary>
    /// Drag state shared by drag sources and drop targets. The view's drag handling sets
    /// IsDragging while a drag runs and reports the pointer offset through OnDragMove.
    /// </summary>
    public class DragDropContext
    {
        public static DragDropContext Default { get; } = new DragDropContext();

        public static bool IsDragging { get; set; }

        public event EventHandler<DragMoveEventArgs> DragMove;

        /// <summary>
        /// currentOffset is the pointer's offset from where the drag started.
        /// </summary>
        public void OnDragMove(Vector currentOffset)
        {
            DragMove?.Invoke(this, new DragMoveEventArgs(currentOffset));
        }

        public class DragMoveEventArgs : EventArgs
        {
            public DragMoveEventArgs(Vector currentOffset)
            {
                CurrentOffset = currentOffset;
            }

            public Vector CurrentOffset { get; }
        }
    }
}
