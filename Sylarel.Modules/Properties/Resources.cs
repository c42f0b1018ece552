/*
 * Hands out the module's images as new blank bitmaps: 48×48 for the logo, 16×16 for the small
 * command images and 32×32 for the error, warning and information images.
 */
using System.Drawing;

namespace Sylarel.Modules.Properties
{
    /// <summary>The module's images: blank placeholders, each a new image of its size.</summary>
    internal class Resources
    {
        /// <summary>
        /// Each read builds a new Bitmap, so two reads give two objects and each caller owns the
        /// one it gets.
        /// </summary>
        internal static Bitmap Logo { get { return new Bitmap(48, 48); } }
        internal static Bitmap LogIn_16x16 { get { return new Bitmap(16, 16); } }
        internal static Bitmap GetProjectsAndTemplates_16x16 { get { return new Bitmap(16, 16); } }
        internal static Bitmap database_refresh_16x16 { get { return new Bitmap(16, 16); } }
        internal static Bitmap error { get { return new Bitmap(32, 32); } }
        internal static Bitmap warning { get { return new Bitmap(32, 32); } }
        internal static Bitmap information { get { return new Bitmap(32, 32); } }
    }
}
