/*
 * An adorner that hosts a single ContentPresenter as its only visual child. It sizes the presenter
 * to its desired size and places it near the adorned element's bottom-right corner.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using System.Windows.Documents;

namespace MelteRel.ApplicationBase.Common.WPFControls
{
    public class HoverAdorner : Adorner
    {
        internal ContentPresenter Container
        { 
            get; 
            set;
        }

        protected override int VisualChildrenCount
        {
            get 
            {
                return 1; 
            }
        }
        
        public HoverAdorner(UIElement adornedElement) : base(adornedElement)
        {
            Container = new ContentPresenter();
        }

        protected override Size MeasureOverride(Size constraint)
        {
            //the visual child is measured here
            Container.Measure(constraint);
            return Container.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // Offsets by 20 units from the bottom-right corner; for example, a 100 by 40 element
            // places the presenter's top-left at (80, 20).
            double xPosition = this.AdornedElement.RenderSize.Width - 20;
            double yposition = this.AdornedElement.RenderSize.Height - 20;

            Container.Arrange(new Rect(new Point(xPosition, yposition), finalSize));

            return finalSize;
        }

        protected override Visual GetVisualChild(int index)
        {
            // The index is ignored because VisualChildrenCount reports exactly one child.
            return Container;
        }
    }
}
