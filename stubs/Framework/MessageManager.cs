// Stand-in of the host: the message callback a generator uses to report to the host's message window.
namespace torneTec.FlexRayMM.MessageManager.Interfaces
{
    /// <summary>
    /// Callback through which a generator sends a message to the host.
    /// </summary>
    public delegate void SendMessage(MessageIDList id, MessagePriority priority, object sender, object[] args);

    /// <summary>
    /// The messages a generator can send.
    /// </summary>
    public enum MessageIDList
    {
        /// <summary>
        /// Shows an information text; the arguments are the parts of the text.
        /// </summary>
        eMessageID_AbstractGenerator_Show_Info_Text
    }

    /// <summary>
    /// The priority of a message.
    /// </summary>
    public enum MessagePriority
    {
        eMessagePriority_Medium
    }
}
