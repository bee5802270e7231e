using System;
using System.Collections.Generic;
using System.Linq;
using CALVAVO.Model.LadderLogic;

namespace CALVAVO.Model
{
    /// <summary>
    /// Builds the ladder logic view of a project from its functional diagram. Every function or
    /// logic block becomes a rung that drives an internal coil relay (CR1, CR2, ...), and every
    /// safety output becomes a rung that drives the output. The contacts on a rung stand for the
    /// sources connected to the element's input nodes: inputs give single or dual contacts (a push
    /// button for manual resets), blocks give contacts of their coil relay, normally closed when
    /// the source or the block inverts. Block rungs come before the rungs that use their coils.
    /// Rungs whose logic is not yet complete (an input node with nothing connected) are left out.
    /// </summary>
    public class LadderLogicModel
    {
        private readonly Project _Project;
        private readonly Dictionary<Element.Block, string> _CoilNames = new Dictionary<Element.Block, string>();
        private readonly HashSet<Element.Block> _Visiting = new HashSet<Element.Block>();
        private readonly List<Rung> _Rungs = new List<Rung>();

        public LadderLogicModel(Project project)
        {
            if (project == null) { throw new ArgumentNullException("project"); }
            _Project = project;
        }

        public void RegenerateLadderLogic()
        {
            _CoilNames.Clear();
            _Visiting.Clear();
            _Rungs.Clear();

            foreach (Element.SafetyOutput safetyOutput in _Project.SafetyOutputsInModuleOrder)
            {
                if (safetyOutput.Properties.InputNodes.All(node => node.ConnectedSourcesCount == 0))
                {
                    continue;   // an unused output has no rung
                }
                foreach (Element.Block block in SourceBlocks(safetyOutput))
                {
                    PlaceBlockRung(block);
                }
                Rung rung = new Rung();
                AddSeriesInputs(rung, safetyOutput);
                if (safetyOutput.Properties.OutputDelay != null)
                {
                    if (safetyOutput.Properties.OutputDelay.DelayType == DelayType.ON_DELAY)
                    {
                        rung.Add(new TimedOnValue(safetyOutput));
                    }
                    else if (safetyOutput.Properties.OutputDelay.DelayType == DelayType.OFF_DELAY)
                    {
                        rung.Add(new TimedOffValue(safetyOutput));
                    }
                }
                rung.Add(CreateOutputCoil(safetyOutput));
                _Rungs.Add(rung);
            }

            // Blocks that feed no safety output still get their rung.
            foreach (Element.Block block in _Project.FunctionBlocks)
            {
                PlaceBlockRung(block);
            }

            Render();
        }

        private void Render()
        {
            LadderLogic.Page page = _Project.LadderLogicPage;
            page.Clear();
            int row = 0;
            foreach (Rung rung in _Rungs)
            {
                if (!rung.IsCompleted || rung.GridWidths >= Constants.LADDER_LOGIC_COLUMNS)
                {
                    continue;
                }
                if (row + RowCount(rung) > Constants.LADDER_LOGIC_ROWS)
                {
                    break;
                }
                int rowsUsed, columnsUsed;
                page.RenderRungToPage(row, 0, rung, out rowsUsed, out columnsUsed);
                row += rowsUsed;
            }
            page.RemoveTrailingConnectors();
            page.RightJustifyOutputs(page.RightMostOutputColumn);
        }

        private static int RowCount(Rung rung)
        {
            int rows = 1;
            foreach (LadderLogic.Element element in rung)
            {
                ParallelRungs parallel = element as ParallelRungs;
                if (parallel != null && parallel.ParallelRungsList.Count > 0)
                {
                    int parallelRows = parallel.ParallelRungsList.Count == 1 ?
                        RowCount(parallel.ParallelRungsList[0]) :
                        parallel.ParallelRungsList.Sum(child => RowCount(child));
                    rows = Math.Max(rows, parallelRows);
                }
            }
            return rows;
        }

        private static OutputElement CreateOutputCoil(Element.SafetyOutput safetyOutput)
        {
            string circuitType = safetyOutput.Properties.Circuit != null && safetyOutput.Properties.Circuit.CircuitValue != null ?
                safetyOutput.Properties.Circuit.CircuitValue.Type.ToString() : string.Empty;
            if (circuitType.StartsWith("SOLID_STATE_OUTPUT_") && circuitType.EndsWith("AB") == false)
            {
                if (circuitType.EndsWith("A")) { return new SafetyOutputAContact(safetyOutput); }
                if (circuitType.EndsWith("B")) { return new SafetyOutputBContact(safetyOutput); }
            }
            return new SafetyOutputContact(safetyOutput);
        }

        /// <summary>
        /// Builds the rungs of the blocks feeding this block first, then the block's own rung, so
        /// the coils are numbered in the order their rungs appear.
        /// </summary>
        private void PlaceBlockRung(Element.Block block)
        {
            if (_CoilNames.ContainsKey(block) || !_Visiting.Add(block))
            {
                return;
            }
            foreach (Element.Block source in SourceBlocks(block))
            {
                PlaceBlockRung(source);
            }
            CoilName(block);
        }

        private static IEnumerable<Element.Block> SourceBlocks(Element.Base element)
        {
            return element.Properties.InputNodes
                .SelectMany(node => node.ConnectedSources)
                .Select(source => source.Node.Owner.Parent)
                .OfType<Element.Block>()
                .Distinct()
                .ToList();
        }

        /// <summary>
        /// Returns the coil name of a block, building the block's rung the first time.
        /// </summary>
        private string CoilName(Element.Block block)
        {
            string name;
            if (_CoilNames.TryGetValue(block, out name))
            {
                return name;
            }
            // The name is taken before the sources are followed, so a loop ends here.
            name = "CR" + (_CoilNames.Count + 1);
            _CoilNames.Add(block, name);

            Rung rung = new Rung();
            if (block is LogicBlock.OR || block is LogicBlock.NOR)
            {
                ParallelRungs parallel = new ParallelRungs(block.FullName);
                foreach (Property.InputNode.Source source in ConnectedSources(block.Properties.InputNodePrimary))
                {
                    parallel.AddNewRung().Add(CreateContact(source));
                }
                rung.Add(parallel);
            }
            else if (block is LogicBlock.XOR)
            {
                MarkIfUnconnected(rung, block, block.Properties.InputNodePrimary);
                rung.Add(new XORGate((LogicBlock.XOR)block));
            }
            else if (block is LogicBlock.SRFlipFlop || block is LogicBlock.RSFlipFlop)
            {
                MarkIfUnconnected(rung, block, block.Properties.InputNodeSet);
                MarkIfUnconnected(rung, block, block.Properties.InputNodeReset);
                string setName = SourceName(block.Properties.InputNodeSet);
                string resetName = SourceName(block.Properties.InputNodeReset);
                if (block is LogicBlock.SRFlipFlop)
                {
                    rung.Add(new LadderLogic.SRFlipFlop((LogicBlock.SRFlipFlop)block, setName, resetName));
                }
                else
                {
                    rung.Add(new LadderLogic.RSFlipFlop((LogicBlock.RSFlipFlop)block, setName, resetName));
                }
            }
            else
            {
                AddSeriesInputs(rung, block);
                AddBlockDetails(rung, block);
            }
            rung.Add(new CoilRelay(name, block));
            _Rungs.Add(rung);
            return name;
        }

        private static void AddBlockDetails(Rung rung, Element.Block block)
        {
            if (block is FunctionBlock.Bypass)
            {
                rung.Add(new BypassTimeLimit((FunctionBlock.Bypass)block));
            }
            else if (block is FunctionBlock.Muting)
            {
                rung.Add(new MutingTimeLimit((FunctionBlock.Muting)block));
                rung.Add(new MutingBypassTimeLimit((FunctionBlock.Muting)block));
                rung.Add(new EndDelayTimeLimit((FunctionBlock.Muting)block));
            }
            else if (block is FunctionBlock.MutingBase)
            {
                rung.Add(new MutingTimeLimit((FunctionBlock.MutingBase)block));
            }
            else if (block is FunctionBlock.EnablingDevice)
            {
                rung.Add(new EnableTimeLimit((FunctionBlock.EnablingDevice)block));
            }
            else if (block is FunctionBlock.Delay)
            {
                FunctionBlock.Delay delay = (FunctionBlock.Delay)block;
                if (delay.Properties.OutputDelay.DelayType == DelayType.OFF_DELAY)
                {
                    rung.Add(new TimedOffValue(delay));
                }
                else
                {
                    rung.Add(new TimedOnValue(delay));
                }
            }
            else if (block is FunctionBlock.OneShot)
            {
                rung.Add(new TimedOnValue((FunctionBlock.OneShot)block));
            }
            else if (block is FunctionBlock.PressControl)
            {
                rung.Add(new LadderLogic.PressControl((FunctionBlock.PressControl)block));
            }
        }

        /// <summary>
        /// Adds a contact for each source of the element's visible input nodes, the primary node
        /// first.
        /// </summary>
        private void AddSeriesInputs(Rung rung, Element.Base element)
        {
            Property.InputNode primary = element.Properties.InputNodePrimary;
            foreach (Property.InputNode node in element.Properties.InputNodes
                .Where(node => node.Visibility == NodeVisibility.Visible)
                .OrderBy(node => node == primary ? 0 : 1))
            {
                MarkIfUnconnected(rung, element, node);
                foreach (Property.InputNode.Source source in ConnectedSources(node))
                {
                    rung.Add(CreateContact(source));
                }
            }
        }

        /// <summary>
        /// A node short of its minimum connections leaves an empty group on the rung, which marks
        /// the rung as not completed.
        /// </summary>
        private static void MarkIfUnconnected(Rung rung, Element.Base element, Property.InputNode node)
        {
            if (node != null && !node.MeetsMinimumConnectionRequirements())
            {
                rung.Add(new ParallelRungs(element.FullName));
            }
        }

        private static IEnumerable<Property.InputNode.Source> ConnectedSources(Property.InputNode node)
        {
            return node == null ? Enumerable.Empty<Property.InputNode.Source>() : node.ConnectedSources;
        }

        private static string SourceName(Property.InputNode node)
        {
            Property.InputNode.Source source = ConnectedSources(node).FirstOrDefault();
            if (source == null)
            {
                return null;
            }
            return (source.Polarity == NodePolarity.Inverted ? "^" : string.Empty) + source.Node.Owner.Parent.FullName;
        }

        private LadderLogic.Element CreateContact(Property.InputNode.Source source)
        {
            Element.Base sourceElement = source.Node.Owner.Parent;
            bool inverted = source.Polarity == NodePolarity.Inverted;

            if (sourceElement is Element.Block)
            {
                Element.Block block = (Element.Block)sourceElement;
                string coil = CoilName(block);
                // NOT, NAND and NOR drive their coil with the non-inverted logic; their own
                // inversion shows as a normally closed contact.
                if (block is LogicBlock.NOT || block is LogicBlock.NAND || block is LogicBlock.NOR)
                {
                    inverted = !inverted;
                }
                return inverted ? new CoilRelayInvertedContact(coil, block) : new CoilRelayContact(coil, block);
            }
            if (sourceElement is Element.SafetyOutput)
            {
                return inverted ? new CoilRelayInvertedContact(sourceElement.FullName, sourceElement) : new CoilRelayContact(sourceElement.FullName, sourceElement);
            }
            if (sourceElement is NonSafetyInput.IManualReset)
            {
                return new PushButton(sourceElement);
            }
            if (IsDualChannel(sourceElement))
            {
                return inverted ? (LadderLogic.Element)new DualInvertedContact(sourceElement) : new DualContact(sourceElement);
            }
            return new SingleContact(sourceElement, inverted);
        }

        private static bool IsDualChannel(Element.Base element)
        {
            Property.Circuit circuit = element.Properties.Circuit;
            if (circuit == null || circuit.CircuitValue == null)
            {
                return false;
            }
            return circuit.CircuitValue.CircuitPins.Count(pin => pin == CircuitPin.Input || pin == CircuitPin.Isd_Input_1 || pin == CircuitPin.Isd_Input_2) >= 2;
        }
    }
}
