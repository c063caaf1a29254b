namespace JobseekerApp.Utils
{
    public static class LocalSettingsUtility
    {
        /// <summary>
        /// The signed-in user's id; 0 when signed out.
        /// </summary>
        public static int JobseekerId => App.Client.SignedInUserId;
    }
}
