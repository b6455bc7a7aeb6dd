/*
 * Names the two message folders that Utilities reads from and labels.
 */
namespace Brirelix.Common
{
	public enum BrirelixFolder
	{
		Inbox,
		Outbox
	}
}
