using System;

namespace Gartavan.ImageKit
{
  /// <summary>
  /// Progress of a long operation (an effect, a file transfer, a scan): percent done, and
  /// Cancel, which a handler sets to ask the operation to stop.
  /// </summary>
  public class ProgressEventArgs : EventArgs
  {
    private int percent;
    private bool cancel;

    public ProgressEventArgs(int percent)
    {
      this.percent = percent;
    }

    /// <summary>0 to 100.</summary>
    public int Percent
    {
      get { return percent; }
    }

    public bool Cancel
    {
      get { return cancel; }
      set { cancel = value; }
    }
  }

  public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);
}
