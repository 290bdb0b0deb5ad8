using System;

namespace GooglePlayGames.BasicApi.Video
{
    /// <summary>
    /// The queries answer through callbacks that carry a ResponseStatus. IsCaptureSupported is the
    /// only call that returns its answer directly. Unregistering takes no listener argument, so it
    /// does not say which listener to remove.
    /// </summary>
    public interface IVideoClient
    {
        /// <summary>
        /// Query for capabilities for video capture.
        /// </summary>
        /// {ref VideoCapabilities}
        /// <param name="callback">Callback for response.</param>
        void GetCaptureCapabilities(Action<ResponseStatus, VideoCapabilities> callback);

        /// <summary>
        /// Show capture overlay UI.
        /// </summary>
        void ShowCaptureOverlay();

        /// <summary>
        /// Query for the state of the video capture controls.
        /// </summary>
        /// {ref VideoCaptureState}
        /// <param name="callback">Callback for response.</param>
        void GetCaptureState(Action<ResponseStatus, VideoCaptureState> callback);

        /// <summary>
        /// Query whether video capture is available in a given mode.
        /// </summary>
        /// <param name="captureMode">Capture mode. {ref VideoCaptureMode}</param>
        /// <param name="callback">Callback for response.</param>
        void IsCaptureAvailable(VideoCaptureMode captureMode, Action<ResponseStatus, bool> callback);

        /// <summary>
        /// Query whether video capture is supported by the host device.
        /// </summary>
        /// <returns>Whether video capture is supported.</returns>
        bool IsCaptureSupported();

        /// <summary>
        /// Registers a listener for any changes in the capture overlay state.
        /// </summary>
        /// <param name="listener">Listener.</param>
        void RegisterCaptureOverlayStateChangedListener(CaptureOverlayStateListener listener);

        /// <summary>
        /// Unregisters a listener to capture overlay state changes.
        /// </summary>
        void UnregisterCaptureOverlayStateChangedListener();
    }
}
