// Stands in for the ClipboardHelper snippet (access to the system copy buffer) that InboxChatRoom reads on
// Ctrl+V. There is no system clipboard here: the buffer is kept in memory for the run.
public static class ClipboardHelper
{
	public static string clipBoard { get; set; }
}
