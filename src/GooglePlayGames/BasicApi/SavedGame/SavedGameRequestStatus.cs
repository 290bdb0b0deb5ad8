namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus
    {
        /// <summary>
        /// Success is the only positive value, and every error is negative.
        /// </summary>
        Success = 1,

        // Errors overlapping with ResponseStatus should be kept constant whenever possible
        TimeoutError = -1,
        InternalError = -2,

        /// <summary>
        /// Api access to the service is not authorized. The user may need to
        /// authorize the application.
        /// </summary>
        AuthenticationError = -3,

        /// <summary>
        ///  There is a problem with the request that requires developer intervention.
        /// </summary>
        BadInputError = -4,
    }
}
