// Stands in for a DTM's user interface (an ActiveX control in the real container): a plain WinForms control listing the
// DTM's parameters, editable, a read-only table for results (compare, identification), and OEMFDTContainer.Runtime.ActiveX.ActiveXHost.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using OEMFDTContainer.Runtime.Xml;

namespace OEMFDTContainer.Runtime
{
    /// <summary>Parameter grid of one DTM; edits go to the DTM (and to the device while online).</summary>
    public class DtmParameterControl : UserControl
    {
        private readonly DTMListItem item;
        private readonly DataGridView grid = new DataGridView();

        internal DtmParameterControl(DTMListItem item)
        {
            this.item = item;
            Size = new System.Drawing.Size(480, 320);
            grid.Dock = DockStyle.Fill;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.RowHeadersVisible = false;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            grid.Columns.Add("Name", "Parameter");
            grid.Columns.Add("Value", "Value");
            grid.Columns[0].ReadOnly = true;
            foreach (var p in item.Parameters) grid.Rows.Add(p.Name, p.Value);
            grid.CellValueChanged += OnCellValueChanged;
            Controls.Add(grid);
        }

        private void OnCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex != 1) return;
            var p = item.Parameters[e.RowIndex];
            item.SetParameterValues(new Dictionary<string, string> { { p.Id, Convert.ToString(grid.Rows[e.RowIndex].Cells[1].Value) } });
        }
    }
}

namespace OEMFDTContainer.Runtime
{
    /// <summary>Read-only grid a DTM shows results in (compare differences, identification read from the device).</summary>
    public class DtmTableControl : UserControl
    {
        internal DtmTableControl(string[] columns, IEnumerable<string[]> rows)
        {
            Size = new System.Drawing.Size(480, 320);
            var grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false };
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            foreach (var c in columns) grid.Columns.Add(c, c);
            foreach (var row in rows) grid.Rows.Add(row);
            Controls.Add(grid);
        }
    }
}

namespace OEMFDTContainer.Runtime.ActiveX
{
    /// <summary>Hosts an ActiveX control by class id (COM activation; not available under Mono).</summary>
    public class ActiveXHost : AxHost
    {
        public ActiveXHost(string clsid) : base(clsid) { }
    }
}
