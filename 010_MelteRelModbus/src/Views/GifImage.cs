/*
 * Loads the progress picture from the Modbus assembly's resources as a 32 by 32 image. A rotation
 * animation turns it from 0 to 360 degrees once a second and repeats forever.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace MelteRel.Modbus.Views
{
    /// <summary>
    /// Scan progress picture of the scan dialog (ScanProgressImage): the progress image, turning.
    /// </summary>
    public class GifImage : Image
    {
        public GifImage()
        {
            Source = new BitmapImage(new Uri("pack://application:,,,/SoMove.Modbus;component/Resources/ProgressRoller.png"));
            Width = Height = 32;
            // Turning about (0.5, 0.5) spins the picture round its centre instead of swinging it
            // round its top-left corner.
            RenderTransformOrigin = new Point(0.5, 0.5);
            RotateTransform rotate = new RotateTransform();
            RenderTransform = rotate;
            rotate.BeginAnimation(RotateTransform.AngleProperty,
                new DoubleAnimation(0, 360, TimeSpan.FromSeconds(1)) { RepeatBehavior = RepeatBehavior.Forever });
        }
    }
}
