// ReSharper disable InconsistentNaming

namespace JobseekerApp.Resources
{
    /// <summary>
    /// Font file names with the extension included, one for each weight or style of a single
    /// family.
    /// </summary>
    public static class TextFont
    {
        public const string Regular = "OpenSans-Regular.ttf";
        public const string SemiBold = "OpenSans-Semibold.ttf";
        public const string Italics = "OpenSans-Italic.ttf";
    }
}
