/*
 * Declares a callback delegate that takes an integer percentage and returns a bool.
 */
using System.Windows.Forms;

namespace Gartavan.ImageKit
{
  public delegate bool IK_FILEPROCESSPROC(int Percent);
}
