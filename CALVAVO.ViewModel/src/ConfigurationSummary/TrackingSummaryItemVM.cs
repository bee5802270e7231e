/*
 * Shows one input-tracking group as rows that pair a status output with its tracked input,
 * separated by "<->". A bold heading is placed in row 0 when any of the project's first three
 * tracking groups has entries, and its text depends on this group's type. The item subscribes
 * weakly to bulk changes of this group's entry collection and rewrites its rows in place on each
 * change. No icons or circuit type are shown.
 */
using System;
using System.Windows;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.InputTracking;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.ConfigurationSummary
{
    public class TrackingSummaryItemVM : SummaryItemBase
    {
        private readonly CALVAVO.Model.InputTracking.Group _input_group;
        private readonly CALVAVO.Model.Project _project;
        private readonly TableVM _table = new TableVM();

        public TrackingSummaryItemVM(Group input_group, CALVAVO.Model.Project project)
        {
            // Both arguments are required. Refresh indexes project.InputTrackingGroups at
            // positions 0 to 2, so the project must hold at least three groups.
            if (input_group == null)
                throw new ArgumentNullException(nameof(input_group));
            if (project == null)
                throw new ArgumentNullException(nameof(project));
            this._project = project;
            this._input_group = input_group;
            // Only this group's entries are watched; the other groups that decide whether a
            // heading appears are read only when a rebuild runs.
            this._input_group.Entries.CollectionChangedBulkWeakSubscribe(this, (t, s, e) => t.tracking_Updated(s, e));
            this.Refresh();
        }

        private void tracking_Updated(object sender, EventArgs e)
        {
            this.Refresh();
        }

        private void Refresh()
        {
            // index is the next row to write: it becomes 1 after a heading and advances once per
            // entry.
            int index = 0;
            // The constructor has already rejected null, so this check always passes.
            if (this._input_group != null)
            {
                // The three cases differ only in the heading key; a type outside them adds no
                // heading, and entries start at row 0.
                switch (this._input_group.Type)
                {
                    case InputTrackingGroupType.INPUT_GROUP_1:
                        // If all three groups are empty, no heading is written and this group's
                        // rows start at 0.
                        if (this._project.InputTrackingGroups[0].Entries.Count > 0 || this._project.InputTrackingGroups[1].Entries.Count > 0 || this._project.InputTrackingGroups[2].Entries.Count > 0)
                        {
                            TextVM textVm = new StyledTextVM(new KeyTextVM(CALVAVO.Language.TextKey.SummaryInputTrackingAfter))
                            {
                                FontWeight = new FontWeight?(FontWeights.Bold)
                            };
                            this._table[index++, 0] = textVm;
                            break;
                        }
                        break;
                    case InputTrackingGroupType.INPUT_GROUP_2:
                        if (this._project.InputTrackingGroups[0].Entries.Count > 0 || this._project.InputTrackingGroups[1].Entries.Count > 0 || this._project.InputTrackingGroups[2].Entries.Count > 0)
                        {
                            TextVM textVm = new StyledTextVM(new KeyTextVM(CALVAVO.Language.TextKey.SummaryInputTrackingWithBefore))
                            {
                                FontWeight = new FontWeight?(FontWeights.Bold)
                            };
                            this._table[index++, 0] = textVm;
                            break;
                        }
                        break;
                    case InputTrackingGroupType.INPUT_GROUP_3:
                        if (this._project.InputTrackingGroups[0].Entries.Count > 0 || this._project.InputTrackingGroups[1].Entries.Count > 0 || this._project.InputTrackingGroups[2].Entries.Count > 0)
                        {
                            TextVM textVm = new StyledTextVM(new KeyTextVM(CALVAVO.Language.TextKey.SummaryInputTrackingWithoutBefore))
                            {
                                FontWeight = new FontWeight?(FontWeights.Bold)
                            };
                            this._table[index++, 0] = textVm;
                            break;
                        }
                        break;
                }
                // The table is not cleared; rows at and below the heading are blanked first so
                // that stale entries vanish when the group shrinks. Columns 0, 1 and 2 are
                // blanked, and the new entries rewrite them.
                for (int rows = index; rows < this._table.Rows; ++rows)
                {
                    this._table[rows, 0] = null;
                    this._table[rows, 1] = null;
                    this._table[rows, 2] = null;
                }
                // An empty group shows the None text at the first free row without advancing
                // index. With a heading, the table then shows the heading in row 0 and None in row
                // 1.
                if (this._input_group.Entries.Count == 0)
                {
                    this._table[index, 0] = new KeyTextVM(CALVAVO.Language.TextKey.None);
                    this._table[index, 1] = null;
                }
                foreach (GroupEntry entry in this._input_group.Entries)
                {
                    // With a heading and two entries, rows 1 and 2 receive output, "<->" and
                    // input. If the table earlier had five rows, rows 3 and 4 stay blank from the
                    // loop above.
                    this._table[index, 0] = new StringTextVM(entry.StatusOutput.FullName);
                    this._table[index, 1] = new StringTextVM("<->");
                    this._table[index++, 2] = new StringTextVM(entry.TrackedInput.FullName);
                }
            }
        }

        public override TableVM Table
        {
            get
            {
                return this._table;
            }
        }

        public override bool ShowIcon
        {
            get
            {
                return false;
            }
        }

        public override bool ShowIconCircuit
        {
            get
            {
                return false;
            }
        }

        public override bool ShowIconElement
        {
            get
            {
                return false;
            }
        }

        public override CircuitType? CircuitType
        {
            get
            {
                return new CALVAVO.Model.CircuitType?();
            }
        }

        public override CALVAVO.Model.ElementType ElementType
        {
            get
            {
                // Every tracking item reports InputTrackingUnit, whatever its group type.
                return CALVAVO.Model.ElementType.InputTrackingUnit;
            }
        }
    }
}
