/*
 * Builds a row of four borderless three-character text boxes with separator labels between them
 * and sizes the control around that row. Text joins the four field texts with the separator
 * resource; setting it splits the value on '.' and fills the fields in order. Key presses in each
 * field let through only digits and control keys, and the separator key moves focus to the next
 * field. ReadOnly is passed on to every field, and a field losing focus raises the control's own
 * LostFocus.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MelteRel.Modbus.Properties;

namespace IPAddressControlLib
{
    /// <summary>
    /// Four-field IPv4 address box (the Modbus TCP target address of MbTCPCommSettingsDialog).
    /// Text is the dotted address; this[i] is the i-th field.
    /// </summary>
    public class IPAddressControl : UserControl
    {
        private readonly TextBox[] fields = new TextBox[4];
        private bool readOnly;

        public IPAddressControl()
        {
            BackColor = SystemColors.Window;
            // Running left edge: each separator and each field is placed at x, which then moves on
            // by that control's width, so the fields follow one another without gaps.
            int x = 0;
            for (int i = 0; i < fields.Length; i++)
            {
                if (i > 0)
                {
                    Label separator = new Label { Text = Resources.FieldSeparator, AutoSize = true, Left = x, Top = 1 };
                    Controls.Add(separator);
                    x += separator.PreferredWidth;
                }
                TextBox field = new TextBox
                {
                    BorderStyle = BorderStyle.None,
                    MaxLength = 3,
                    TextAlign = HorizontalAlignment.Center,
                    Left = x,
                    Top = 1,
                    Width = TextRenderer.MeasureText(Resources.FieldMeasureText, Font).Width + 2
                };
                field.KeyPress += Field_KeyPress;
                // A field losing focus is reported as the control's own LostFocus, so handlers on
                // the control see when a field is left.
                field.LostFocus += (sender, e) => OnLostFocus(e);
                fields[i] = field;
                Controls.Add(field);
                x += field.Width;
            }
            // Leaves four pixels of margin beyond the laid-out row and beyond the first field's
            // preferred height.
            Size = new Size(x + 4, fields[0].PreferredHeight + 4);
        }

        public bool AllowInternalTab { get; set; }

        public bool AutoHeight { get; set; }

        public bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                readOnly = value;
                foreach (TextBox box in fields)
                {
                    box.ReadOnly = value;
                }
            }
        }

        public Control this[int index]
        {
            get { return fields[index]; }
        }

        public override string Text
        {
            get { return string.Join(Resources.FieldSeparator, Array.ConvertAll(fields, f => f.Text)); }
            set
            {
                string[] parts = (value ?? string.Empty).Split('.');
                for (int i = 0; i < fields.Length; i++)
                {
                    // Missing parts clear their field: setting "10.0" fills the first two fields
                    // and leaves the third and fourth empty. Parts after the fourth are dropped.
                    fields[i].Text = i < parts.Length ? parts[i] : string.Empty;
                }
            }
        }

        /// <summary>Digits only; the separator moves on to the next field.</summary>
        private void Field_KeyPress(object sender, KeyPressEventArgs e)
        {
            // The sender is one of the four fields, because only the fields subscribe to this
            // handler.
            int index = Array.IndexOf(fields, sender);
            if (e.KeyChar == Resources.FieldSeparator[0])
            {
                // The last field keeps focus. The separator is swallowed either way, so it never
                // appears inside a field.
                if (index < fields.Length - 1)
                {
                    fields[index + 1].Focus();
                }
                e.Handled = true;
            }
            else if (!char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar))
            {
                e.Handled = true;
            }
        }
    }
}
