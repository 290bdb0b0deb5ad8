namespace GooglePlayGames.BasicApi.Video
{
    /// <summary>
    /// Registered through IVideoClient.RegisterCaptureOverlayStateChangedListener.
    /// </summary>
    public interface CaptureOverlayStateListener
    {
        /// <summary>
        /// Callback called when the capture overlay state has changed.
        /// </summary>
        /// <param name="overlayState">The new capture overlay state.</param>
        void OnCaptureOverlayStateChanged(VideoCaptureOverlayState overlayState);
    }
}
