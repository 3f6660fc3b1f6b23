/*
 * Gives the bitmaps in this assembly's IMCS.My.Resources resources as typed static properties.
 * Each property looks its name up in the one ResourceManager every time it is read. A name that is
 * not in the resources gives null. A missing resource file throws MissingManifestResourceException
 * on the first read.
 */
using System.Drawing;
using System.Resources;

namespace IMCS.My.Resources
{
	internal static class Resources
	{
		internal static ResourceManager ResourceManager { get; } = new ResourceManager("IMCS.My.Resources", typeof(Resources).Assembly);

		/// <summary>
		/// Lookups are case-sensitive, so names such as delete and history must match the resource
		/// names exactly.
		/// </summary>
		internal static Bitmap Setting => (Bitmap)ResourceManager.GetObject("Setting");
		internal static Bitmap SearchDrive => (Bitmap)ResourceManager.GetObject("SearchDrive");
		internal static Bitmap delete => (Bitmap)ResourceManager.GetObject("delete");
		internal static Bitmap UpArrowShortGreen => (Bitmap)ResourceManager.GetObject("UpArrowShortGreen");
		internal static Bitmap DownArrowShortOrange => (Bitmap)ResourceManager.GetObject("DownArrowShortOrange");
		internal static Bitmap WatchWindow => (Bitmap)ResourceManager.GetObject("WatchWindow");
		internal static Bitmap OpenFromFolder_32x32 => (Bitmap)ResourceManager.GetObject("OpenFromFolder_32x32");
		internal static Bitmap Online => (Bitmap)ResourceManager.GetObject("Online");
		internal static Bitmap Offline => (Bitmap)ResourceManager.GetObject("Offline");
		internal static Bitmap Help => (Bitmap)ResourceManager.GetObject("Help");
		internal static Bitmap Refresh => (Bitmap)ResourceManager.GetObject("Refresh");
		internal static Bitmap history => (Bitmap)ResourceManager.GetObject("history");
		internal static Bitmap Lanralor => (Bitmap)ResourceManager.GetObject("Lanralor");
	}
}
