namespace Facebook.Unity
{
    using System;

    /// <summary>
    /// Action types that can be used when sending an open graph app request dialog.
    /// </summary>
    public enum OGActionType
    {
        /// <summary>
        /// Sends the specified item to the specified users help fill a need or help
        /// the users complete a task.
        /// </summary>
        SEND,

        /// <summary>
        /// Requests the specified item from the specified users.
        /// </summary>
        ASKFOR,

        /// <summary>
        /// Asks the specified users to take a turn with the specified item.
        /// </summary>
        TURN,
    }
}
