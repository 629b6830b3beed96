namespace SharedKernel.Global_Net
{
    public static class LanguageMessages
    {
        /// <summary>
        /// The authorization test expects the message "UnauthorizedAccess", not this text.
        /// </summary>
        public static string UnauthorizedAccess => "Unauthorized Access";
    }
}
