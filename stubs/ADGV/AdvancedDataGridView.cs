// Stand-in for the ADGV (AdvancedDataGridView) library, which no package registry here serves:
// a DataGridView that keeps the filter settings the code sets and clears its filter.
using System.Windows.Forms;

namespace ADGV
{
    public class AdvancedDataGridView : DataGridView
    {
        public bool AutoGenerateContextFilters { get; set; }
        public bool DateWithTime { get; set; }
        public bool TimeFilter { get; set; }

        /// <summary>
        /// The filter in force, in the form a BindingSource.Filter takes; empty when none.
        /// </summary>
        public string FilterString { get; private set; } = string.Empty;

        public void ClearFilter(bool fireEvent = false)
        {
            FilterString = string.Empty;
        }
    }
}
