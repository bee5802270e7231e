using System;
using System.Collections.Generic;
using System.Linq;
using CALVAVO.Common.Geometry;
using CALVAVO.Model.Property;
using GalaSoft.MvvmLight.Messaging;
using CALVAVO.Model.Functional;

namespace CALVAVO.ViewModel.Functional.Routing
{
	/// <summary>
	/// A boundary point for a routing area for a horizontal line.
	/// </summary>
	public class RouteAreaBoundaryPointSide : RouteAreaBoundaryPoint
	{
		/// <summary>
		/// Orders side boundary points so lines that cross the same boundary are drawn in sequence:
		/// first by row, then by the node that sets each line's height, then by channel assignment.
		/// </summary>
		public class HeightComparer : Comparer<RouteAreaBoundaryPointSide>
		{
            private readonly Page _page;
            private readonly Dictionary<int, Dictionary<OutputNode, int>> _channelAssignmentsForRows;
		    private readonly IMessenger _messenger;

		    public HeightComparer(IMessenger messenger, Page page, Dictionary<int,Dictionary<OutputNode,int>> channelAssignmentsForRows )
			{
                _messenger = messenger;
                _page = page;
			    _channelAssignmentsForRows = channelAssignmentsForRows;
			}

			public override int Compare(RouteAreaBoundaryPointSide x, RouteAreaBoundaryPointSide y)
			{
				int result;

				result = x.AreaTo.Row.CompareTo(y.AreaFrom.Row);
				if (result != 0)
					return result;

                //lookup the ordering channel for both boundaryPointSides in this row
			    int row = x.AreaTo.Row;
			    // The dictionary must hold this row, otherwise the indexer throws. The channel
			    // lookups further down also need both start nodes to be present.
			    Dictionary<OutputNode, int> orderings = _channelAssignmentsForRows[row];
			    
           
				if (x.LineHeight is InputNode && y.LineHeight is InputNode
					&& ((InputNode)x.LineHeight).Owner == ((InputNode)y.LineHeight).Owner)
				{
					// order left to right by node position
					InputNode innx = (InputNode)x.LineHeight;
					InputNode inny = (InputNode)y.LineHeight;

					if (innx == inny)
					{
						// Order by connected input node # (order of the source block)
                        List<OutputNode> order = innx.ConnectedSources.Select(s => s.Node).ToList();
						// A start node missing from the sources gets index -1 and sorts first.
						return order.IndexOf(x.StartNode).CompareTo(order.IndexOf(y.StartNode));
					}

					// Order by physical position
                    List<InputNode> block = innx.Owner.OfType<InputNode>().ToList();
					// Different input nodes on one block follow their order in the owner's input
					// list.
					return block.IndexOf(innx).CompareTo(block.IndexOf(inny));
				}

				if (x.LineHeight != null && y.LineHeight != null)
				{
                    //Order by model row
				    int xModelRow = ModelRow(x.LineHeight);
				    int yModelRow = ModelRow(y.LineHeight);
				    result = xModelRow.CompareTo(yModelRow);
				    if (result != 0)
				        return result;

					// If comparing input and output nodes of a block, output to the left of input
					if (x.LineHeight is InputNode && y.LineHeight is OutputNode)
					{
					    // The node lower on screen (greater Y) sorts after the other one. If the Y
					    // values are equal, the output node counts as lower.
					    Node hi = ReturnGreater(_messenger, _page, x.LineHeight as InputNode, y.LineHeight as OutputNode);
					    if (x.LineHeight != hi)
							return -1;

						return 1;
					}
					if (x.LineHeight is OutputNode && y.LineHeight is InputNode)
					{
                        Node hi = ReturnGreater(_messenger, _page, y.LineHeight as InputNode, x.LineHeight as OutputNode);
					    if (x.LineHeight != hi)
							return -1;

                        return 1;
					}

					// Otherwise, can't order. Just randomly assign.
					return result;
				}

				if (x.LineHeight == null && y.LineHeight == null)
				{
					// None of them have a height... We need to determine which is left and which is right
					int xOrder = orderings[x.StartNode];
					int yOrder = orderings[y.StartNode];

					return xOrder.CompareTo(yOrder);
				}

				// Only one of them has a height... This fits in nowhere. We will just randomly assign the compare.
				int xOrd = orderings[x.StartNode];
				int yOrd = orderings[y.StartNode];

				return xOrd.CompareTo(yOrd);
			}

            /// <summary>
            /// Layout positions come back through messages. MVVM Light's Send is synchronous, so
            /// Position is read right after each Send.
            /// </summary>
            private static Node ReturnGreater(IMessenger messenger, Page page, InputNode inputNode, OutputNode outputNode)
            {
                //Need input and output x and y positions to order the nodes
                LayoutMap.InputNodeLayoutMessage inputNodeMessage = new LayoutMap.InputNodeLayoutMessage(page, inputNode, outputNode);
                messenger.Send(inputNodeMessage);
                Rect inputNodeRect = inputNodeMessage.Position;

                LayoutMap.OutputNodeLayoutMessage outputNodeMessage = new LayoutMap.OutputNodeLayoutMessage(page, outputNode);
                messenger.Send(outputNodeMessage);
                Rect outputNodeRect = outputNodeMessage.Position;

                return inputNodeRect.Center.Y > outputNodeRect.Center.Y ? inputNode : (Node)outputNode;
            }

		    /// <summary>
		    /// Counts the sources on earlier, non-squelched inputs plus the index of startingNode
		    /// on this input. For example, with A holding 2 sources, B squelched and C holding
		    /// startingNode second, the result is 3. If startingNode is not found, the count
		    /// includes all of this input's sources.
		    /// </summary>
		    private static int InputPointIndexOf(InputNode inputNode, OutputNode startingNode)
		    {
                List<InputNode> ips = inputNode.Owner.InputNodes;
				int result = 0;
				foreach (InputNode innode in ips)
				{
					if (innode == inputNode)
						break;

					if (innode.Visibility != Model.NodeVisibility.Collapsed)
						result += innode.ConnectedSources.Count;
				}

				foreach (InputNode.Source asi in inputNode.ConnectedSources)
				{
					if (asi != null && asi.Node == startingNode)
						break;

					result++;
				}

				return result;
			}

            /// <summary>
            /// Return the node's model position row.  Used for ordering mixed input and output nodes to determine the order to draw lines.
            /// Input nodes return the block's model position, and OutputNodes return its own model position.
            /// In a block, output nodes can not come before input nodes, unless the block has no input nodes
            /// </summary>
            private int ModelRow(Node node)
            {
                int row;
                int column;

                // An input node's row is its block's row. An output node uses its own entry first,
                // then its block's entry. A node with neither throws.
                if (node is InputNode)
                {
                    if (_page.HasEntry(new PageEntry(((InputNode)node).Owner.Parent), out row, out column))
                    {
                        return row;
                    }
                    //We have an inputnode who's block does not exist on the page?  Something is wrong
                    throw new Exception();
                }

                //OutputNode node types can exist at a location
                if (_page.HasEntry(new PageEntry(node as OutputNode), out row, out column))
                {
                    return row;
                }
                //Some block types do not have an output node on the model location.  Check the parent 
                if (_page.HasEntry(new PageEntry(((OutputNode)node).Owner.Parent), out row, out column))
                {
                    return row;
                }
                
                throw new Exception();
            }
		}

        /// <param name="height">This must be an input node that is connected to startNodevm, or startNodevm itself if this line represents a "jog" from an output to the left or right</param>
		public RouteAreaBoundaryPointSide(OutputNode startNode, Coordinate from, Coordinate to, Node height)
			: base(startNode, from, to, height)
		{
			// Side points are only built for horizontal segments. Any other segment throws at
			// construction.
			if (!IsHorizonal)
			{
				throw new ArgumentException("RouteAreaBoundaryPointSide must part of vertical line");
			}

		}

		/// <summary>
		/// Left side coordinate (lower column number)
		/// </summary>
		public Coordinate LeftCoord
		{
			get
			{
				// When the columns are equal, both LeftCoord and RightCoord return AreaTo.
				if (AreaFrom.Column >= AreaTo.Column)
					return AreaTo;
				else
					return AreaFrom;
			}
		}

		/// <summary>
		/// Right side coordinate (higher column number)
		/// </summary>
		public Coordinate RightCoord
		{
			get
			{ 
				if (AreaFrom.Column <= AreaTo.Column)
					return AreaTo;
				else
					return AreaFrom;
			}
		}

        public override string ToString()
        {
            // The owning block's full name is appended so points from different blocks can be told
            // apart.
            return string.Format("{0}.{1}", base.ToString(), StartNode.Owner.Parent.FullName);
        }

	}
}
