/// <summary>
/// List entry that pairs a message id and text, both fixed after construction, with read and
/// accepted flags that callers can change.
/// </summary>
public class MessageObjectData : ListDataBase
{
	public MessageObjectData(int messageId, string messageString, bool isRead, bool isAccept)
	{
		this.messageId = messageId;
		this.messageString = messageString;
		this.isRead = isRead;
		this.isAccept = isAccept;
	}

	public int messageId { get; private set; }
	public string messageString { get; private set; }
	public bool isRead { get; set; }
	public bool isAccept { get; set; }
}
