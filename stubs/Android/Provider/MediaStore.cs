// Stands in for Android.Provider.MediaStore: the names of the media columns that a content query returns.
namespace Android.Provider
{
    public static class MediaStore
    {
        public static class MediaColumns
        {
            public const string DisplayName = "_display_name";
            public const string MimeType = "mime_type";
            public const string Size = "_size";
        }
    }
}
