using System;

namespace Gartavan.ImageKit
{
    // Placeholder until 004 holds the shared progress types.
    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(short percent)
        {
            Percent = percent;
        }

        public short Percent { get; private set; }
        public bool Cancel { get; set; }
    }

    public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);
}
