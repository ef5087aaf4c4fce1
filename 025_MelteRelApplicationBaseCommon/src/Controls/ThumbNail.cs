using System.Drawing;
using System.Windows.Forms;

namespace MelteRel.ApplicationBase.Common.Controls
{
    /// <summary>
    /// A picture button (installed DTM tile, start page tile): image above text; the selected
    /// tile is drawn with an inner border.
    /// </summary>
    public class ThumbNail : Button
    {
        private bool selected;

        public ThumbNail()
        {
            TextImageRelation = TextImageRelation.ImageAboveText;
            FlatStyle = FlatStyle.Flat;
            Size = new Size(96, 96);
            InnerBorderColor = Color.FromArgb(159, 160, 164);
        }

        public object ExtendedTag { get; set; }

        public Color InnerBorderColor { get; set; }

        public bool Selected
        {
            get { return selected; }
            set
            {
                selected = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            if (selected)
            {
                using (Pen pen = new Pen(InnerBorderColor, 2))
                {
                    pevent.Graphics.DrawRectangle(pen, 2, 2, Width - 5, Height - 5);
                }
            }
        }
    }
}
