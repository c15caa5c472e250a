/// <summary>
/// One message of the message box, as the server sends it.
/// </summary>
public class MessageData
{
	public long sn;
	public int send_type;
	public int msg_type;
	public int send_ctype;
	public int char_id;
	public int msg_value;
	public int qty;
	public long send_usn;
	public string send_nick;
	public TimerData timer = new TimerData();
}
