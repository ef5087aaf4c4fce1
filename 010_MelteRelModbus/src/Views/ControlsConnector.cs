/*
 * Draws an arrow from the right edge of SourceControl to the left edge of TargetControl each time
 * this control paints. Each point is found by adding Location values while walking up the
 * control's Parent chain. The line is drawn on a Graphics created for the outermost container
 * reached from the target, not on this control's own surface. When the two points share an X, one
 * straight arrow is drawn; otherwise the path runs horizontally to the midpoint X, vertically to
 * the target's Y and horizontally into the target.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace MelteRel.Modbus.src.Views
{
    /// <summary>
    /// This is the control which connects the two controls
    /// </summary>
    public class ControlsConnector : Control
    {
        #region Members

        #region Public
         
        [Browsable(true)]
        public Control TargetControl { get; set; }
        [Browsable(true)]
        public Control SourceControl { get; set; }

        public enum Direction
        {
            Right
        }

        [Browsable(true)]
        public Direction ConnectorDirection { get; set; }

        #endregion

        #region Private

        private bool subscribedForTargetChanges = false;
        private System.ComponentModel.IContainer components = null;

        #endregion

        #endregion



        #region Ctor
        public ControlsConnector()
        {
            InitializeComponent();

            this.ConnectorDirection = Direction.Right;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Draw the window
        /// </summary>
        /// <param name="e">The paint event</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // The connector is redrawn on every paint of this control, after the base paint.
            ConnectSourceToTargetControl();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ResumeLayout(false);
        }

        private void ConnectSourceToTargetControl()
        {
            if (this.SourceControl != null && this.TargetControl != null)
            {
                if (!subscribedForTargetChanges)
                {
                    subscribedForTargetChanges = true;
                }

                float sourceX = 0;
                float sourceY = 0;

                Control inputTemp = this.SourceControl;

                // Adds the source's Location and each ancestor's Location except the topmost
                // one's, giving coordinates relative to the top container. Example: a source at
                // (10,20) inside a panel at (5,5) on a form gives (15,25).
                do
                {
                    sourceX += inputTemp.Location.X;
                    sourceY += inputTemp.Location.Y;
                    inputTemp = inputTemp.Parent;
                }
                while (inputTemp.Parent != null);

                

                // Offset by the source's Width and half its Height.
                PointF sourcePoint = new PointF(sourceX + this.SourceControl.Width, sourceY + (this.SourceControl.Height / 2));

                float targetX = 0;
                float targetY = 0;


                Control outputTemp = this.TargetControl;

                // Same walk for the target, but the guard keeps outputTemp from becoming null, so
                // after the loop it refers to the topmost ancestor, which is the surface drawn on
                // below.
                do
                {
                    targetX += outputTemp.Location.X;
                    targetY += outputTemp.Location.Y;
                    if (outputTemp.Parent != null)
                    {
                        outputTemp = outputTemp.Parent;
                    }
                }
                while (outputTemp.Parent != null);

                

                // The arrow ends at the target's left edge, halfway down. Height / 2 is integer
                // division, so an odd height rounds down: a height of 25 gives 12.
                PointF targetPoint = new PointF(targetX, targetY + this.TargetControl.Height / 2);

                using (Pen pen = new Pen(SystemColors.ControlDarkDark, 5))
                {
                    // Drawing on the ancestor lets the line cross between sibling controls; what
                    // CreateGraphics draws is not kept, so it lasts only until that area repaints.
                    Graphics graphics = outputTemp.CreateGraphics();

                    graphics.SmoothingMode = SmoothingMode.HighQuality;

                    pen.StartCap = LineCap.Round;


                    // Compares truncated X values, so points whose X values truncate to the same
                    // whole pixel get a single straight line.
                    if ((int)sourcePoint.X == (int)targetPoint.X)
                    {
                        pen.EndCap = LineCap.ArrowAnchor;

                        graphics.DrawLine(pen, sourcePoint, targetPoint);
                    }
                    else
                    {
                        //Variable
                        float differenceInPoints = 0;

                        //Draw from source to target point
                        //Calculate the mid point of split point
                        if (sourcePoint.X > targetPoint.X)
                        {
                            // Midpoint X between the two points. Example: a source X of 200 and a
                            // target X of 100 give (200-100)/2 + 100 = 150; the other branch gives
                            // the same midpoint for swapped values.
                            differenceInPoints = (sourcePoint.X - targetPoint.X) /2;
                            differenceInPoints = differenceInPoints + targetPoint.X;
                        }
                        else
                        {
                            differenceInPoints = (targetPoint.X - sourcePoint.X) /2;
                            differenceInPoints = differenceInPoints + sourcePoint.X;
                        }


                        //2.Take to the mid point horizontally
                        PointF splitStrartPoint = new PointF(differenceInPoints, sourcePoint.Y);

                        //Take the connector down or up
                        PointF splitEndPoint = new PointF(differenceInPoints, targetPoint.Y);

                        //Draw the actual path
                        graphics.DrawLine(pen, sourcePoint, splitStrartPoint);

                        //Drop the connector down or up
                        graphics.DrawLine(pen, splitStrartPoint, splitEndPoint);

                        // Only the last segment gets the arrow cap; all three segments share the
                        // round start cap.
                        pen.EndCap = LineCap.ArrowAnchor;

                        //Draw the target
                        graphics.DrawLine(pen,splitEndPoint, targetPoint);
                    }

                    // The Graphics is disposed by hand because it is not in a using block, while
                    // the pen is released by its using.
                    graphics.Dispose();
                    
                    

                }
            }
        }
    }
}
