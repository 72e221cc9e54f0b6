/*
 * Declares an int-backed enum with two named values, 0 and 1.
 */
using DownloadTool;
using System.Windows.Forms;

namespace DownloadTool.Controls
{
    public enum eFrontLevel : int
    {
        Level = 0,
        Front = 1
    }
}
