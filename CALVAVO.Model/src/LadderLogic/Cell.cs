/*
 * Describes one ladder grid cell that either holds an Element or has some other LadderCellType.
 * The two constructors keep the rule that only ELEMENT cells have an element, and that element is
 * non-null.
 */
using System;
namespace CALVAVO.Model.LadderLogic
{
    public class Cell
    {
        private LadderCellType _Type;
        private readonly Element _Element;
        public Cell(LadderCellType cellType)
        {
            if (cellType == LadderCellType.ELEMENT)
            {
                throw new Exception("Invalid constructor was used");
            }
            _Type = cellType;
            _Element = null;
        }
        public Cell(Element element)
        {
            if (element == null) throw new ArgumentNullException("element");
            _Type = LadderCellType.ELEMENT;
            _Element = element;
        }
        public LadderCellType Type
        {
            get
            {
                return _Type;
            }
        }
        /// <summary>
        /// Throws for every non-ELEMENT cell, so callers check Type before reading it.
        /// </summary>
        public Element Element
        {
            get
            {
                if (_Type != LadderCellType.ELEMENT)
                {
                    throw new Exception("Invalid used of element property");
                }
                return _Element;
            }
        }
    }
}
