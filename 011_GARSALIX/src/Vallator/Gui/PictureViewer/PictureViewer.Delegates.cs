/*
 * Delegate types for rubber-band selection and plain image events.
 */
using System;
using System.Windows.Forms;

namespace Vallator.Gui.PictureViewer
{
    public delegate void RubberBandSelectEvent(object sender, RubberBandSelectEventArgs e);

    public delegate void SimpleImageEvent(object sender, System.EventArgs e);
}
