namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SelectUIStatus
    {
        /// <summary>
        /// Both non-error outcomes are positive. Compare by name, not number: InternalError and
        /// TimeoutError here are -1 and -2, the opposite of SavedGameRequestStatus.
        /// </summary>
        SavedGameSelected = 1,
        UserClosedUI = 2,

        // Errors overlapping with ResponseStatus should be kept constant whenever possible
        InternalError = -1,
        TimeoutError = -2,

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
